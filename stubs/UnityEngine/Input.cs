// Stand-in for the Unity engine's time, screen, touch input and physics raycast. The host sets the
// screen (Screen.SetResolution) and the next frame's touches and keys (Input.touches,
// Input.ReleaseKey).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime
        {
            get { return Engine.FrameTime; }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;

        public static int height { get; private set; } = 1920;

        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public float deltaTime { get; set; }

        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();

        /// <summary>
        /// This frame's touches; the host sets them before the frame, and the frame uses them up.
        /// </summary>
        public static Touch[] touches { get; set; } = new Touch[0];

        public static bool GetKeyUp(KeyCode key)
        {
            return _keysUp.Contains(key);
        }

        /// <summary>
        /// The key goes up in the next frame (the host's part).
        /// </summary>
        public static void ReleaseKey(KeyCode key)
        {
            _keysUp.Add(key);
        }

        internal static void EndFrame()
        {
            touches = new Touch[0];
            _keysUp.Clear();
        }
    }

    public struct Ray
    {
        public Vector3 origin;

        public Ray(Vector3 origin)
        {
            this.origin = origin;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// NGUI's root convention: the root is scaled by 2/H around the screen's centre.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = Screen.height;
            return new Ray(new Vector3((position.x - Screen.width / 2f) * 2 / h, (position.y - h / 2f) * 2 / h, 0));
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        internal static readonly List<BoxCollider> Colliders = new List<BoxCollider>();

        /// <summary>
        /// The nearest (smallest world z) enabled collider in the scene whose world rectangle holds
        /// the ray's point; on equal z, the one added last.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            foreach (BoxCollider collider in Colliders)
            {
                if (!collider.enabled || !Engine.InScene(collider.gameObject))
                {
                    continue;
                }
                Transform transform = collider.transform;
                Vector3 centre = transform.position;
                Vector3 half = Vector3.Scale(collider.size, transform.lossyScale) / 2;
                if (System.Math.Abs(ray.origin.x - centre.x) > System.Math.Abs(half.x)
                    || System.Math.Abs(ray.origin.y - centre.y) > System.Math.Abs(half.y))
                {
                    continue;
                }
                if (hit.collider == null || centre.z <= hit.collider.transform.position.z)
                {
                    hit.collider = collider;
                }
            }
            return hit.collider != null;
        }
    }
}
