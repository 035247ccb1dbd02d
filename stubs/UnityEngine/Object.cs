// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Lifecycle calls and the frame loop are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized]
        internal bool _destroyed;

        private string _name;

        public string name
        {
            get { return this.GetName(); }
            set { this.SetName(value); }
        }

        internal virtual string GetName()
        {
            return this._name;
        }

        internal virtual void SetName(string value)
        {
            this._name = value;
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(other, null))
            {
                return IsNull(this);
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Returns the bare name, whereas Unity's Object.ToString also gives the type in
            // parentheses after the name.
            return this.name;
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Instantiate(original);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized]
        internal readonly List<Component> _components = new List<Component>();

        [NonSerialized]
        internal bool _activeSelf = true;

        public bool isStatic;

        public GameObject(string name)
        {
            this.name = name;
            var transform = new Transform();
            transform._gameObject = this;
            this._components.Add(transform);
            Engine.Register(this);
        }

        public Transform transform
        {
            get { return (Transform)this._components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return this._activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = this.transform.parent;
                return this._activeSelf && (ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (this._activeSelf == value)
            {
                return;
            }
            this._activeSelf = value;
            Engine.UpdateLifecycle(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = Activator.CreateInstance<T>();
            Engine.Attach(this, component);
            Engine.UpdateLifecycle(this, false);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in this._components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            Engine.SendMessage(this, methodName);
        }
    }

    public class Component : Object
    {
        [NonSerialized]
        internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return this._gameObject; }
        }

        public Transform transform
        {
            get { return this._gameObject.transform; }
        }

        public AudioSource audio
        {
            get { return this.GetComponent<AudioSource>(); }
        }

        public T GetComponent<T>()
        {
            return this._gameObject.GetComponent<T>();
        }

        internal override string GetName()
        {
            return ReferenceEquals(this._gameObject, null) ? base.GetName() : this._gameObject.name;
        }

        internal override void SetName(string value)
        {
            if (ReferenceEquals(this._gameObject, null))
            {
                base.SetName(value);
            }
            else
            {
                this._gameObject.name = value;
            }
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        [NonSerialized]
        internal bool _awoken;

        [NonSerialized]
        internal bool _live;

        [NonSerialized]
        internal bool _started;

        public bool enabled
        {
            get { return this._enabled; }
            set
            {
                if (this._enabled == value)
                {
                    return;
                }
                this._enabled = value;
                if (!ReferenceEquals(this._gameObject, null))
                {
                    Engine.UpdateLifecycle(this._gameObject, false);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutines(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, null);
        }
    }

    public class Transform : Component
    {
        private Vector3 _localPosition;
        private Vector3 _localScale = Vector3.one;
        private Vector3 _localEulerAngles;

        [NonSerialized]
        internal Transform _parent;

        [NonSerialized]
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return this._localPosition; }
            set { this._localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return this._localScale; }
            set { this._localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return this._localEulerAngles; }
            set { this._localEulerAngles = value; }
        }

        public Vector3 lossyScale
        {
            get { return ReferenceEquals(this._parent, null) ? this._localScale : Vector3.Scale(this._parent.lossyScale, this._localScale); }
        }

        public Vector3 position
        {
            // World position only adds the parent's position and the local position scaled by the
            // parent's lossyScale. Unlike in Unity, the parent's rotation plays no part. Example:
            // a parent at (1, 0, 0) with lossyScale (2, 2, 2) and localPosition (1, 1, 0) gives
            // (3, 2, 0).
            get
            {
                return ReferenceEquals(this._parent, null)
                    ? this._localPosition
                    : this._parent.position + Vector3.Scale(this._parent.lossyScale, this._localPosition);
            }
            set
            {
                this._localPosition = ReferenceEquals(this._parent, null)
                    ? value
                    : Vector3.Divide(value - this._parent.position, this._parent.lossyScale);
            }
        }

        public Vector3 eulerAngles
        {
            // Angles are added component by component, while Unity composes rotations as
            // quaternions and reports angles within 0 to 360. Results differ once parent and child
            // turn about different axes or the sum passes 360.
            get { return ReferenceEquals(this._parent, null) ? this._localEulerAngles : this._parent.eulerAngles + this._localEulerAngles; }
            set { this._localEulerAngles = ReferenceEquals(this._parent, null) ? value : value - this._parent.eulerAngles; }
        }

        public Transform parent
        {
            get { return this._parent; }
            set
            {
                Vector3 worldPosition = this.position;
                Vector3 worldScale = this.lossyScale;
                Vector3 worldAngles = this.eulerAngles;
                if (!ReferenceEquals(this._parent, null))
                {
                    this._parent._children.Remove(this);
                }
                this._parent = value;
                if (!ReferenceEquals(value, null))
                {
                    value._children.Add(this);
                }
                this.position = worldPosition;
                this._localScale = ReferenceEquals(value, null) ? worldScale : Vector3.Divide(worldScale, value.lossyScale);
                this.eulerAngles = worldAngles;
                Engine.UpdateLifecycle(this.gameObject);
            }
        }
    }
}
