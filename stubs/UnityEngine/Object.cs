// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// MonoBehaviour, ScriptableObject); the engine is not served by any registry. EngineHost runs the lifecycle.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;

        public virtual string name { get; set; }

        // Unity's rules: a destroyed object equals null and is false.
        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => EngineHost.Clone(original);
        public static void Destroy(Object obj) => EngineHost.Destroy(obj);

        /// <summary>The components of that type on active objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            EngineHost.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();
        /// <summary>
        /// Given a component or a child object, this stub marks the root of its hierarchy as kept.
        /// Unity accepts only root objects, or components on them, and just logs a warning for a
        /// child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.gameObject ?? (GameObject)target).transform.Root.gameObject._kept = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new();
        internal bool _asset, _kept;

        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public bool activeInHierarchy =>
            activeSelf && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : !_asset);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            _components.Add(transform);
            EngineHost.Objects.Add(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)System.Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            _components.Add(component);
            if (activeInHierarchy)
                EngineHost.Awaken(component);
            return component;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            var was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                EngineHost.Activate(this, !was);
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        /// <summary>
        /// This stub also searches inactive objects. Unity's GetComponentInParent skips inactive
        /// objects unless includeInactive is passed.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is { } found)
                    return found;
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    /// <summary>Positions are kept relative to the parent (no rotation or scale).</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> _children = new();
        private Vector3 _localPosition;

        public Transform parent { get; private set; }
        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }

        public Vector3 position
        {
            get => parent != null ? parent.position + _localPosition : _localPosition;
            set => _localPosition = parent != null ? value - parent.position : value;
        }

        internal Transform Root => parent != null ? parent.Root : this;

        public void SetParent(Transform newParent)
        {
            var world = position;
            parent?._children.Remove(this);
            parent = newParent;
            newParent?._children.Add(this);
            position = world;
        }

        internal IEnumerable<Transform> SelfAndDescendants() =>
            new[] { this }.Concat(_children.ToArray().SelectMany(c => c.SelfAndDescendants()));
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => routine.Done = true;
        public void StopAllCoroutines() => EngineHost.StopCoroutines(this);
        public void Invoke(string methodName, float time) => EngineHost.Invoke(this, methodName, time);
    }

    public class ScriptableObject : Object
    {
    }
}
