// Stand-in for the Unity engine's player loop, scene loading and serialization; the engine is not served
// by any registry. The host (example or tests) drives it: Reset starts a fresh world, Step runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> Objects = new();
        internal static readonly HashSet<KeyCode> Keys = new();
        private static readonly List<Coroutine> Coroutines = new();
        private static readonly List<(MonoBehaviour Owner, string Method, double Due)> Invokes = new();
        private static readonly Dictionary<string, Action> Scenes = new();
        private static readonly Queue<(string Name, AsyncOperation Operation)> Loads = new();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new();
        private static readonly LoopContext Context = new();
        private static double _fixedTime;

        /// <summary>Destroys the old world and starts a fresh one: time, random seed, prefs, then the
        /// RuntimeInitializeOnLoadMethod methods of the assemblies built against the engine.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Reset(string persistentDataPath = null)
        {
            var caller = Assembly.GetCallingAssembly();
            foreach (var go in Objects.ToArray())
                try { Destroy(go); } catch (Exception) { /* the old world's teardown */ }
            Objects.Clear(); Coroutines.Clear(); Invokes.Clear(); Scenes.Clear(); Loads.Clear(); Keys.Clear();
            Context.Clear();
            Time.timeAsDouble = 0; Time.deltaTime = 0; Time.frameCount = 0; _fixedTime = 0;
            Random.InitState(0);
            Application.persistentDataPath = persistentDataPath ?? Path.Combine(Path.GetTempPath(), "CyviLix");
            Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.Reset();
            SynchronizationContext.SetSynchronizationContext(Context);

            foreach (var reference in caller.GetReferencedAssemblies())
                Assembly.Load(reference);
            var engine = typeof(Object).Assembly.GetName().Name;
            // Every static RuntimeInitializeOnLoadMethod method found runs here in one pass, in
            // reflection order, whatever load type its attribute names. Unity runs each one at the
            // load stage its attribute asks for.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()
                         .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == engine)))
                foreach (var method in assembly.GetTypes().SelectMany(t => t.GetMethods(Members | BindingFlags.Static)))
                    if (method.IsStatic && method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                        method.Invoke(null, null);
        }

        /// <summary>What the scene file would hold: built when the scene of that name loads.</summary>
        public static void RegisterScene(string name, Action build) => Scenes[name] = build;

        /// <summary>An asset object: it is not in the world and runs nothing until instantiated.</summary>
        public static GameObject Prefab(string name) => new(name) { _asset = true };

        /// <summary>Sets a serialized field by name, as Unity's deserialization would.</summary>
        public static T SetField<T>(T target, string name, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
                if ((type.GetField(name, Members) ?? type.GetField($"<{name}>k__BackingField", Members)) is { } field)
                {
                    field.SetValue(target, value);
                    return target;
                }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>The key counts as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) => Keys.Add(key);

        /// <summary>Runs frames of the given length: scene loads, queued continuations, Start,
        /// FixedUpdate, Update, coroutines and Invoke timers.</summary>
        public static void Step(float delta, int frames = 1)
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            for (var i = 0; i < frames; i++)
            {
                Time.frameCount++;
                Time.timeAsDouble += delta;
                Time.deltaTime = delta;
                while (Loads.Count > 0)
                    LoadScene(Loads.Dequeue());
                Context.Drain();
                RunStarts();
                Time.deltaTime = Time.fixedDeltaTime;
                // During this pass Time.time still reads the frame's time, where Unity's returns
                // Time.fixedTime inside FixedUpdate. The number of fixed steps has no cap, so a
                // long frame catches up fully, where Unity's Time.maximumDeltaTime limits it.
                for (; _fixedTime + Time.fixedDeltaTime <= Time.timeAsDouble + 1e-6; _fixedTime += Time.fixedDeltaTime)
                    CallAll("FixedUpdate");
                Time.deltaTime = delta;
                // No LateUpdate pass follows Update here, unlike Unity's loop.
                CallAll("Update");
                RunCoroutines();
                RunInvokes();
                Keys.Clear();
            }
        }

        internal static void Post(Action action) => Context.Post(_ => action(), null);

        internal static AsyncOperation QueueLoad(string sceneName)
        {
            var operation = new AsyncOperation();
            Loads.Enqueue((sceneName, operation));
            return operation;
        }

        private static void LoadScene((string Name, AsyncOperation Operation) load)
        {
            if (!Scenes.TryGetValue(load.Name, out var build))
                throw new InvalidOperationException($"Scene '{load.Name}' is not registered by the host");
            foreach (var go in Objects.Where(o => o.transform.parent == null && !o._kept && !o._asset).ToArray())
                Destroy(go);
            build();
            load.Operation.Complete();
        }

        private static IEnumerable<MonoBehaviour> Live() =>
            Objects.Where(o => o.activeInHierarchy).SelectMany(o => o._components).OfType<MonoBehaviour>()
                .Where(b => !b._destroyed && b.enabled).ToArray();

        private static void RunStarts()
        {
            for (var pending = Live().Where(b => !b._started).ToArray(); pending.Length > 0;
                 pending = Live().Where(b => !b._started).ToArray())
                foreach (var behaviour in pending.Where(b => !b._started && b.isActiveAndEnabled && !b._destroyed))
                {
                    behaviour._started = true;
                    Call(behaviour, "Start");
                }
        }

        private static void CallAll(string method)
        {
            foreach (var behaviour in Live())
                if (behaviour._started && !behaviour._destroyed && behaviour.isActiveAndEnabled)
                    Call(behaviour, method);
        }

        internal static void Call(Component component, string method)
        {
            if (component is not MonoBehaviour)
                return;
            var key = (component.GetType(), method);
            if (!Methods.TryGetValue(key, out var info))
            {
                for (var type = key.Item1; info == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    info = type.GetMethod(method, Members, Type.EmptyTypes);
                Methods[key] = info;
            }
            // The return value is dropped, so a Start or other message declared to return
            // IEnumerator never runs its body here, where Unity starts it as a coroutine.
            try { info?.Invoke(component, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Throw(e.InnerException!); }
        }

        internal static void Awaken(Component component)
        {
            if (component is MonoBehaviour { _awoken: false } behaviour)
            {
                behaviour._awoken = true;
                Call(component, "Awake");
            }
            if (component is Behaviour { enabled: true } && !component._destroyed)
                Call(component, "OnEnable");
        }

        /// <summary>Runs Awake/OnEnable or OnDisable down the part of the hierarchy whose state changed.</summary>
        internal static void Activate(GameObject root, bool active)
        {
            foreach (var t in root.transform.SelfAndDescendants().Where(t => t == root.transform || t.gameObject.activeSelf))
                foreach (var component in t.gameObject._components.ToArray())
                    if (active)
                        Awaken(component);
                    else if (component is MonoBehaviour { _awoken: true, enabled: true })
                        Call(component, "OnDisable");
        }

        /// <summary>
        /// Teardown is immediate: OnDisable and OnDestroy run, and the object leaves the world list
        /// at once. Unity's Object.Destroy waits until the end of the current frame.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj == null)
                return;
            if (obj is Component component and not Transform)
            {
                if (component.gameObject.activeInHierarchy && component is MonoBehaviour { _awoken: true, enabled: true })
                    Call(component, "OnDisable");
                if (component is MonoBehaviour { _awoken: true })
                    Call(component, "OnDestroy");
                component._destroyed = true;
                component.gameObject._components.Remove(component);
                return;
            }
            var go = (obj as Component)?.gameObject ?? (GameObject)obj;
            if (go.activeInHierarchy)
                Activate(go, false);
            foreach (var t in go.transform.SelfAndDescendants().Reverse())
            {
                foreach (var c in t.gameObject._components.ToArray())
                {
                    if (c is MonoBehaviour { _awoken: true })
                        Call(c, "OnDestroy");
                    c._destroyed = true;
                }
                t.gameObject._destroyed = true;
                Objects.Remove(t.gameObject);
            }
            go.transform.SetParent(null);
        }

        /// <summary>Clones a GameObject with its children; serialized fields are copied and references
        /// into the cloned hierarchy point at the clones, as Unity's Instantiate does.</summary>
        internal static T Clone<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var source = (original as Component)?.gameObject ?? (GameObject)(Object)original;
            var root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in map.Where(p => p.Key is Component and not Transform).ToArray())
                CopyFields(from, to, map);
            if (root.activeInHierarchy)
                Activate(root, true);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source._components.Where(c => c is not Transform && !c._destroyed))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                copy._components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform._children.ToArray())
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour)
                     && type != typeof(Component) && type != typeof(object); type = type.BaseType)
                foreach (var field in type.GetFields(Members))
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        && CloneValue(field.GetValue(from), map, out var value))
                        field.SetValue(to, value);
        }

        private static bool CloneValue(object value, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            switch (value)
            {
                case null or string or ValueType:
                    return true;
                case Object o:
                    copy = map.TryGetValue(o, out var mapped) ? mapped : o;
                    return true;
                case Delegate:
                    return false;
                case Array array:
                    var items = Array.CreateInstance(array.GetType().GetElementType()!, array.Length);
                    for (var i = 0; i < array.Length; i++)
                        items.SetValue(CloneValue(array.GetValue(i), map, out var item) ? item : null, i);
                    copy = items;
                    return true;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var entry in list)
                        newList.Add(CloneValue(entry, map, out var item) ? item : null);
                    copy = newList;
                    return true;
                case IEnumerable:
                    return false;
            }
            if (!value.GetType().IsDefined(typeof(SerializableAttribute), false))
                return false;
            copy = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, copy, map);
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { Owner = owner, Routine = routine };
            Advance(coroutine);
            if (!coroutine.Done)
                Coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in Coroutines.Where(c => c.Owner == owner))
                coroutine.Done = true;
        }

        private static void Advance(Coroutine coroutine)
        {
            if (!coroutine.Routine.MoveNext())
            {
                coroutine.Done = true;
                return;
            }
            coroutine.ResumeFrame = Time.frameCount + 1;
            // Any yielded value other than WaitForSeconds just waits one frame. A yielded
            // IEnumerator, Coroutine, WaitUntil or WaitForEndOfFrame is neither run nor waited on,
            // unlike Unity.
            coroutine.ResumeTime = coroutine.Routine.Current is WaitForSeconds wait ? Time.timeAsDouble + wait.Seconds : 0;
        }

        private static void RunCoroutines()
        {
            foreach (var coroutine in Coroutines.ToArray())
            {
                // Coroutines stop with their object's deactivation or destruction.
                if (coroutine.Owner == null || !coroutine.Owner.gameObject.activeInHierarchy)
                    coroutine.Done = true;
                if (!coroutine.Done && Time.frameCount >= coroutine.ResumeFrame && Time.timeAsDouble + 1e-4 >= coroutine.ResumeTime)
                    Advance(coroutine);
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) =>
            Invokes.Add((owner, method, Time.timeAsDouble + delay));

        private static void RunInvokes()
        {
            foreach (var due in Invokes.Where(i => Time.timeAsDouble + 1e-4 >= i.Due).ToArray())
            {
                Invokes.Remove(due);
                if (due.Owner != null && due.Owner.isActiveAndEnabled)
                    Call(due.Owner, due.Method);
            }
        }

        /// <summary>Unity's synchronization context: awaits resume on the loop.</summary>
        private sealed class LoopContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback Callback, object State)> _queue = new();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (_queue) _queue.Enqueue((d, state));
            }

            public override void Send(SendOrPostCallback d, object state) => d(state);

            public void Clear()
            {
                lock (_queue) _queue.Clear();
            }

            public void Drain()
            {
                int count;
                lock (_queue) count = _queue.Count;
                for (var i = 0; i < count; i++)
                {
                    (SendOrPostCallback Callback, object State) next;
                    lock (_queue) next = _queue.Dequeue();
                    next.Callback(next.State);
                }
            }
        }
    }
}
