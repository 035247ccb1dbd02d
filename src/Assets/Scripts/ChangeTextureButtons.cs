/*
 * Swaps a background widget between a normal and a pressed texture, each loaded from Resources as
 * prefix + Path + name. LoadBg records the prefix so that OnEnable can reload textures after
 * OnDisable has released them. Start finds or adds a BoxCollider before calling the base Start,
 * and LoadBg sizes that collider to the loaded texture.
 */
using UnityEngine;


namespace Assets.Scripts
{
    public class ChangeTextureButtons : Assets.Sources.Scripts.BgResizer
    {
        public string Normal;
        public string Pressed;
        protected bool FrameEnable;

        protected Texture TextureNormal;
        protected Texture TexturePressed;
        protected string Sufix;
        protected BoxCollider Collider;

        protected virtual void OnEnable()
        {
            if (!string.IsNullOrEmpty(Sufix))
            {
                LoadBg(Sufix);
            }
        }

        protected override void Start()
        {
            Collider = gameObject.GetComponent<BoxCollider>();

            if (Collider == null)
            {
                Collider = gameObject.AddComponent<BoxCollider>();
            }

            base.Start();
        }

        protected override void LoadBg(string sufix)
        {
            // Stored even when TextureBg is null, so a later OnEnable can retry the load with the
            // same prefix.
            Sufix = sufix;
            if (TextureBg != null)
            {
                TextureNormal = Resources.Load(sufix + Path + Normal) as Texture;
                TexturePressed = Resources.Load(sufix + Path + Pressed) as Texture;
                TextureBg.mainTexture = TextureNormal;
                // Widget and collider take the normal texture's pixel size; for example, a 200×80
                // texture gives a 200×80×0 collider.
                TextureBg.height = TextureNormal.height;
                TextureBg.width = TextureNormal.width;
                Collider.size = new Vector3(TextureBg.width, TextureBg.height);
            }
        }

        protected virtual void OnDisable()
        {
            if (TextureBg != null)
            {
                TextureBg.mainTexture = null;
            }

            // Textures are dropped on disable; OnEnable reloads them through LoadBg once a prefix
            // has been recorded.
            TextureNormal = null;
            TexturePressed = null;
        }

        protected virtual void OnPress(bool isPressed)
        {
            if (isPressed)
            {
                // FrameEnable is true only while the button is held.
                FrameEnable = true;
                TextureBg.mainTexture = TexturePressed;
            }
            else
            {
                FrameEnable = false;
                TextureBg.mainTexture = TextureNormal;
            }
        }
    }
}
