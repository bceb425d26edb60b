// Stand-in for VContainer and VContainer.Unity (DI; not served by any registry): constructor and [Inject]
// field injection, singletons per scope, child scopes that resolve through the root, entry points.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using VContainer.Unity;

namespace VContainer
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class InjectAttribute : Attribute { }

    public enum Lifetime { Transient, Singleton, Scoped }

    public interface IObjectResolver
    {
        object Resolve(Type type);
        void Inject(object instance);
    }

    public static class ObjectResolverExtensions
    {
        public static T Resolve<T>(this IObjectResolver resolver) => (T)resolver.Resolve(typeof(T));
    }

    public interface IContainerBuilder
    {
        void Register<T>(Lifetime lifetime);
        void Register<TInterface, TImplementation>(Lifetime lifetime) where TImplementation : TInterface;
        void RegisterInstance<T>(T instance);
        void RegisterComponent<T>(T component) where T : Component;
        void RegisterEntryPoint<T>(Lifetime lifetime);
    }

    internal sealed class Container : IContainerBuilder, IObjectResolver, IDisposable
    {
        private sealed class Registration
        {
            public Type Type;
            public Lifetime Lifetime;
            public object Instance;
        }

        private readonly Container _parent;
        private readonly Dictionary<Type, Registration> _registrations = new();
        private readonly List<object> _instances = new();
        private readonly List<Type> _entryPoints = new();
        private readonly List<IDisposable> _built = new();

        public Container(Container parent) => _parent = parent;

        public void Register<T>(Lifetime lifetime) => Register<T, T>(lifetime);

        public void Register<TInterface, TImplementation>(Lifetime lifetime) where TImplementation : TInterface =>
            _registrations[typeof(TInterface)] = new Registration { Type = typeof(TImplementation), Lifetime = lifetime };

        public void RegisterInstance<T>(T instance)
        {
            _registrations[typeof(T)] = new Registration { Type = typeof(T), Instance = instance };
            _instances.Add(instance);
        }

        public void RegisterComponent<T>(T component) where T : Component => RegisterInstance(component);

        public void RegisterEntryPoint<T>(Lifetime lifetime)
        {
            Register<T>(lifetime);
            _entryPoints.Add(typeof(T));
        }

        /// <summary>Injects the registered instances, then builds the entry points; IStartable.Start
        /// runs on the loop.</summary>
        public void Build()
        {
            foreach (var instance in _instances.Distinct())
                Inject(instance);
            foreach (var entryPoint in _entryPoints)
                if (Resolve(entryPoint) is IStartable startable)
                    EngineHost.Post(startable.Start);
        }

        public object Resolve(Type type) => TryResolve(type, out var value)
            ? value
            : throw new InvalidOperationException($"VContainer: no registration for {type.FullName}");

        private bool TryResolve(Type type, out object value)
        {
            value = this;
            if (type == typeof(IObjectResolver))
                return true;
            value = null;
            // A type registered only in a parent is resolved and cached by that parent, so a child
            // scope shares the parent's Scoped instance. VContainer gives each child scope its own
            // instance of a Scoped registration.
            if (!_registrations.TryGetValue(type, out var registration))
                return _parent != null && _parent.TryResolve(type, out value);
            if (registration.Instance != null)
            {
                value = registration.Instance;
                return true;
            }
            value = Create(registration.Type);
            if (registration.Lifetime != Lifetime.Transient)
                registration.Instance = value;
            return true;
        }

        private object Create(Type type)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.IsDefined(typeof(InjectAttribute)))
                .ThenByDescending(c => c.GetParameters().Length).First();
            var arguments = constructor.GetParameters().Select(p => TryResolve(p.ParameterType, out var value) ? value
                : p.HasDefaultValue ? p.DefaultValue
                : throw new InvalidOperationException($"VContainer: {type.Name} needs {p.ParameterType.FullName}")).ToArray();
            var instance = constructor.Invoke(arguments);
            Inject(instance);
            if (instance is IDisposable disposable)
                _built.Add(disposable);
            return instance;
        }

        /// <summary>
        /// This stub fills only [Inject] fields, walking from the runtime type up through its base
        /// types. VContainer also injects [Inject] properties and methods.
        /// </summary>
        public void Inject(object instance)
        {
            for (var type = instance.GetType(); type != null; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsDefined(typeof(InjectAttribute)))
                        field.SetValue(instance, Resolve(field.FieldType));
        }

        public void Dispose()
        {
            for (var i = _built.Count - 1; i >= 0; i--)
                _built[i].Dispose();
            _built.Clear();
        }
    }
}

namespace VContainer.Unity
{
    public interface IStartable
    {
        void Start();
    }

    /// <summary>The first scope built is the root; later scopes are its children. A scope builds its
    /// container on Awake and disposes what it built on OnDestroy.</summary>
    public class LifetimeScope : MonoBehaviour
    {
        private static LifetimeScope _root;

        public IObjectResolver Container { get; private set; }

        protected virtual void Awake()
        {
            var parent = _root != null ? (Container)_root.Container : null;
            if (parent == null)
                _root = this;
            var container = new Container(parent);
            Configure(container);
            Container = container;
            container.Build();
        }

        protected virtual void Configure(IContainerBuilder builder) { }

        protected virtual void OnDestroy() => (Container as IDisposable)?.Dispose();
    }
}
