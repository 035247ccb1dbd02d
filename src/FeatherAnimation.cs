/*
 * Plays a feather burst each time the object is enabled. The feather snaps to CenterBird and moves
 * out by ExpantionDistance with a cubic ease-out. When that move finishes, three storyboards start
 * together: one drifts the feather by FallDistance, one spins it about z by RotateValue and one
 * fades it from opaque to transparent. All durations are in milliseconds. Each animation is a
 * Storyboard component added to the object, and any earlier one of the same kind is destroyed
 * first. OnDisable stops all four storyboards but leaves them attached.
 */
using UnityEngine;
using System;

public class FeatherAnimation : MonoBehaviour {

    /// <summary>
    /// The controller's path prefix is prepended, and the texture loads only when the UITexture has
    /// none yet.
    /// </summary>
    private const string PathTexture = "4_GAME/Engine/Elements/Bird/BirdFeather";

    public Vector3 ExpantionDistance;
    public Vector3 FallDistance;
    public float RotateValue;
    public float DurationHide;
    public float DurationFall;
    public float DurationExpension;
    public float DurationRotate;
    public Transform CenterBird;


    private Storyboard _animatinExpantion;
    private Storyboard _animatinRotate;
    /// <summary>
    /// Captured once, on the first enable, so every later burst resets to that original angle
    /// rather than to wherever the last spin ended.
    /// </summary>
    private Vector3? StartAngles;
    private UITexture _texture;
    private Storyboard _animatinFall;
    private Storyboard _animatinHide;




    void LoadTexture()
    {
        // A UITexture must already be present on this object; the code does not add one.
        _texture = gameObject.GetComponent<UITexture>();
        if (_texture.mainTexture == null)
        {
            string sufix = Assets.Sources.Scripts.Controll.MainController.Instance.PathSufix;
            Texture texture = Resources.Load(sufix + PathTexture) as Texture;
            _texture.mainTexture = texture;
            _texture.height = texture.height;
            _texture.width = texture.width;
        }
    }

    void OnEnable()
    {
        LoadTexture();
        // The fade leaves alpha at 0, so each burst starts fully opaque again.
        _texture.alpha = 1;
        gameObject.transform.position = CenterBird.position;
        if (StartAngles == null)
        {
            StartAngles = transform.eulerAngles;
        }
        _texture.transform.eulerAngles = StartAngles.Value;

        Vector3 from = CenterBird.position;
        Vector3 to = from + ExpantionDistance;
        ExpantionAnimation(from, to);
    }

    void ExpantionAnimation(Vector3 from, Vector3 to)
    {
        if (_animatinExpantion != null)
        {
            Destroy(_animatinExpantion);
        }
        // A fresh expansion storyboard replaces the old one, so its Completed handler is attached
        // only once.
        _animatinExpantion = gameObject.AddComponent<Storyboard>();

        // Millisecond fields become TimeSpans; for example, a DurationExpension of 300 gives a 0.3
        // s move.
        Vector3Animation vector3Ani = new Vector3Animation() { Duration = TimeSpan.FromMilliseconds(DurationExpension), From = from, To = to, BeginTime = TimeSpan.FromMilliseconds(0) };
        vector3Ani.EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut };
        vector3Ani.Tick += value =>
        {
            transform.position = (Vector3)value;
        };
        // The fall starts from wherever the expansion ended, but the spin starts from the captured
        // angle, not the current one.
        _animatinExpantion.Completed += (sender, e) =>
        {
            Vector3 fallFrom = transform.position;
            Vector3 fallTo = fallFrom + FallDistance;
            FallAnimation(fallFrom, fallTo);


            // For example, a start z of 10 and a RotateValue of 90 spin the feather from 10 to 100
            // degrees.
            float fromRotate = StartAngles.Value.z;
            float toRotate = fromRotate + RotateValue;
            RotateAnimation(fromRotate, toRotate);

            HideAnimation();
        };
        _animatinExpantion.Children.Add(vector3Ani);
        _animatinExpantion.Begin();
    }

    void FallAnimation(Vector3 from, Vector3 to)
    {
        if (_animatinFall != null)
        {
            Destroy(_animatinFall);
        }
        _animatinFall = gameObject.AddComponent<Storyboard>();

        Vector3Animation vector3Ani = new Vector3Animation() { Duration = TimeSpan.FromMilliseconds(DurationFall), From = from, To = to };
        vector3Ani.EasingFunction = new Linear() { EasingMode = EasingMode.EaseIn };
        vector3Ani.Tick += value =>
        {
            transform.position = (Vector3)value;
        };
        _animatinFall.Children.Add(vector3Ani);
        _animatinFall.Begin();
    }


    void HideAnimation()
    {
        if (_animatinHide != null)
        {
            Destroy(_animatinHide);
        }
        _animatinHide = gameObject.AddComponent<Storyboard>();

        float from = 1;
        float to = 0;
        DoubleAnimation animation = new DoubleAnimation() { Duration = TimeSpan.FromMilliseconds(DurationHide), From = from, To = to };
        animation.EasingFunction = new Linear() { EasingMode = EasingMode.EaseIn };
        animation.Tick += value =>
        {
            // The fade runs from 1 to 0, so the feather ends fully invisible.
            _texture.alpha = (float)value;
        };
        _animatinHide.Children.Add(animation);
        _animatinHide.Begin();
    }


    void RotateAnimation(float from, float to)
    {
        if (_animatinRotate != null)
        {
            Destroy(_animatinRotate);
        }
        _animatinRotate = gameObject.AddComponent<Storyboard>();

        DoubleAnimation animation = new DoubleAnimation() { Duration = TimeSpan.FromMilliseconds(DurationRotate), From = from, To = to };
        animation.EasingFunction = new Linear() { EasingMode = EasingMode.EaseIn };
        animation.Tick += value =>
        {
            // Each tick sets x and y to 0, which discards any tilt restored from StartAngles.
            transform.eulerAngles = new Vector3(0, 0, (float)value);
        };
        _animatinRotate.Children.Add(animation);
        _animatinRotate.Begin();
    }


    /// <summary>
    /// Only the expansion is rebuilt on the next enable; the other three are replaced when that
    /// expansion completes.
    /// </summary>
    void OnDisable()
    {
        if (_animatinExpantion != null)
        {
            _animatinExpantion.Stop();
        }

        if (_animatinFall != null)
        {
            _animatinFall.Stop();
        }

        if (_animatinHide != null)
        {
            _animatinHide.Stop();
        }

        if (_animatinRotate != null)
        {
            _animatinRotate.Stop();
        }
    }
}
