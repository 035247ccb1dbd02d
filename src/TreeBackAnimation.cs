/*
 * Builds an endless vertical strip from three copies of Prefab placed 2048 units apart and moves
 * them together by the given delta. When the middle copy passes 2048 in either direction, the
 * roles rotate so one copy jumps to the far end. Init must run once before AnimationInit does
 * anything.
 */
using UnityEngine;

public class TreeBackAnimation : MonoBehaviour {
    public GameObject Prefab;

    private GameObject Center;
    private GameObject Top;
    private GameObject Botom;

    private bool _inited;
    private bool _enabled;

    public void Init()
    {
        if (_inited) return;
        Center = Instantiate(Prefab) as GameObject;
        Center.transform.parent = transform;
        Center.transform.localScale = Vector3.one;

        Top = Instantiate(Prefab) as GameObject;
        Top.transform.parent = transform;
        Top.transform.localScale = Vector3.one;

        Botom =Instantiate(Prefab) as GameObject;
        Botom.transform.parent = transform;
        Botom.transform.localScale = Vector3.one;

        _inited = true;

        StartPosition();
    }

    /// <summary>
    /// Resets to the starting stack with all copies hidden; the next AnimationInit shows only Top
    /// and Botom, leaving Center hidden until the first rotation.
    /// </summary>
    public void StartPosition()
    {
        Center.transform.localPosition = Vector3.zero;
        Top.transform.localPosition = new Vector3(0, 2048f, 0);
        Botom.transform.localPosition = new Vector3(0, -2048f, 0);
        Botom.SetActive(false);
        Center.SetActive(false);
        Top.SetActive(false);
        _enabled = false;
    }

    void EnableElements()
    {
        Top.SetActive(true);
        Botom.SetActive(true);
        Center.SetActive(false);
    }

    public void AnimationInit(Vector3 value)
    {
        if (!_inited) return;
        if (!_enabled)
        {
            _enabled = true;
            EnableElements();
        }
        
        Center.transform.localPosition +=  value;
        Top.transform.localPosition += value;
        Botom.transform.localPosition += value;

        // Moving down, Center at -2050, Top at -2 and Botom at -4098 become Center at -2 (the old
        // Top), Botom at -2050 (the old Center), and the old Botom moved to 2046 as Top.
        if (Center.transform.localPosition.y < -2048f)
        {
            var nextCenter = Top;
            Top = Botom;
            Botom = Center;
            Center = nextCenter;
            Top.transform.localPosition = Center.transform.localPosition + new Vector3(0,2048f,0);
            Top.SetActive(true);
            Center.SetActive(true);
        }
        else if (Center.transform.localPosition.y > 2048f)
        {
            var nextCenter = Botom;
            Botom = Top;
            Top = Center;
            Center = nextCenter;
            Botom.transform.localPosition = Center.transform.localPosition + new Vector3(0, -2048f, 0);
            Botom.SetActive(true);
            Center.SetActive(true);
        }


    }
}
