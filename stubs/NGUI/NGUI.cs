// Stand-in for the NGUI interface kit: widgets, textures, sprites, labels, atlases and panels
// hold their values (nothing is drawn); UICamera.mainCamera gives the camera that touches are
// cast through (the routing itself is in Engine.cs); NGUITools.Destroy.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        Center,
        Right,
    }

    public int width = 100;
    public int height = 100;
    public int depth;
    public Pivot pivot = Pivot.Center;
    public Color color = new Color(1, 1, 1, 1);

    public float alpha
    {
        get { return this.color.a; }
        set { this.color.a = value; }
    }

    public void ResetAndUpdateAnchors()
    {
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Rect uvRect = new Rect(0, 0, 1, 1);
    public float fillAmount = 1;
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public int fontSize = 16;
}

public class UISpriteData
{
    public int width;
    public int height;
    public int paddingLeft;
    public int paddingRight;
    public int paddingTop;
    public int paddingBottom;
}

/// <summary>
/// A blank atlas: every sprite is a 64x64 placeholder without padding.
/// </summary>
public class UIAtlas : Object
{
    public UISpriteData GetSprite(string name)
    {
        return new UISpriteData { width = 64, height = 64 };
    }
}

public class UIDrawCall
{
    public enum Clipping
    {
        None,
        SoftClip,
    }
}

public class UIPanel : MonoBehaviour
{
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.SoftClip;
    public Vector4 baseClipRegion;
}

public static class UICamera
{
    private static readonly Camera Camera = new Camera();

    public static Camera mainCamera
    {
        get { return Camera; }
    }
}

public static class NGUITools
{
    public static void Destroy(Object obj)
    {
        Object.Destroy(obj);
    }
}
