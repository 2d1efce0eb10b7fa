// Stand-in for Zenject: a small container that injects by reflection ([Inject] fields, properties
// and methods), with the binding forms, factories, installers and the SceneContext that src/ uses.
// Written from the callers, not from Zenject's source.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor)]
    public class InjectAttribute : Attribute
    {
        public bool Optional { get; set; }
    }

    public class InjectOptionalAttribute : InjectAttribute
    {
        public InjectOptionalAttribute() => Optional = true;
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public class InjectContext
    {
        public DiContainer Container { get; internal set; }
    }

    public class Binding
    {
        internal readonly List<Type> Contracts = new List<Type>();
        internal Func<InjectContext, object> Provider;
        internal bool Cache;
        internal object Cached;
        internal bool HasCached;

        internal object Get(InjectContext context)
        {
            if (Cache && HasCached) return Cached;
            object value = Provider(context);
            if (Cache)
            {
                Cached = value;
                HasCached = true;
            }
            return value;
        }
    }

    public class DiContainer
    {
        private readonly DiContainer parent;
        private readonly List<Binding> bindings = new List<Binding>();
        private readonly List<object> queued = new List<object>();

        public DiContainer(DiContainer parent = null)
        {
            this.parent = parent;
            BindInstance(this);
        }

        public ConcreteBinder<T> Bind<T>() => new ConcreteBinder<T>(this, Add(typeof(T)));

        internal Binding Add(params Type[] contracts)
        {
            var binding = new Binding();
            binding.Contracts.AddRange(contracts);
            Type concrete = contracts[0];
            binding.Provider = _ => Instantiate(concrete);
            bindings.Add(binding);
            return binding;
        }

        internal void Remove(Binding binding) => bindings.Remove(binding);

        public InstanceBinder BindInstance<T>(T instance)
        {
            Binding binding = Add(typeof(T));
            binding.Provider = _ => instance;
            return new InstanceBinder(this, binding);
        }

        public FactoryBinder<TValue, TFactory> BindFactory<TValue, TFactory>() where TFactory : PlaceholderFactoryBase =>
            new FactoryBinder<TValue, TFactory>(this);

        public FactoryBinder<TParam1, TValue, TFactory> BindFactory<TParam1, TValue, TFactory>() where TFactory : PlaceholderFactoryBase =>
            new FactoryBinder<TParam1, TValue, TFactory>(this);

        public FactoryBinder<TParam1, TParam2, TParam3, TParam4, TValue, TFactory> BindFactory<TParam1, TParam2, TParam3, TParam4, TValue, TFactory>()
            where TFactory : PlaceholderFactoryBase =>
            new FactoryBinder<TParam1, TParam2, TParam3, TParam4, TValue, TFactory>(this);

        internal bool HasBinding(Type contract, Binding except = null) =>
            bindings.Any(b => b != except && b.Contracts.Contains(contract)) || parent != null && parent.HasBinding(contract);

        /// <summary>The object is injected once the installers are done, or when it is first resolved.</summary>
        public void QueueForInject(object instance) => queued.Add(instance);

        public void FlushInjectQueue()
        {
            while (queued.Count > 0)
            {
                object next = queued[0];
                queued.RemoveAt(0);
                Inject(next);
            }
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type) =>
            TryResolve(type) ?? throw new ZenjectException($"Unable to resolve '{type.Name}'");

        public object TryResolve(Type type)
        {
            // The first matching binding in this container wins, whereas Zenject throws when more
            // than one binding matches a resolve that expects a single value.
            Binding binding = bindings.FirstOrDefault(b => b.Contracts.Contains(type));
            if (binding == null) return parent?.TryResolve(type);
            object value = binding.Get(new InjectContext { Container = this });
            if (queued.Remove(value)) Inject(value);
            return value;
        }

        public object Instantiate(Type type, params object[] extraArgs)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                Inject(so, extraArgs);
                return so;
            }
            // Picks the public constructor with the most parameters and ignores any [Inject] on a
            // constructor, whereas Zenject uses the constructor marked [Inject] when there is one.
            ConstructorInfo constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            object instance = constructor == null
                ? Activator.CreateInstance(type, true)
                : constructor.Invoke(constructor.GetParameters().Select(p => Argument(p.ParameterType, false, extraArgs)).ToArray());
            Inject(instance, extraArgs);
            return instance;
        }

        public T Instantiate<T>(params object[] extraArgs) => (T)Instantiate(typeof(T), extraArgs);

        /// <summary>Injects every component of the object and its children, as Zenject does for a prefab.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) Inject(behaviour);
        }

        public void Inject(object target, params object[] extraArgs)
        {
            var types = new List<Type>();
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType) types.Insert(0, t);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type type in types)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                    if (field.GetCustomAttribute<InjectAttribute>() is InjectAttribute a)
                        Set(field.FieldType, a.Optional, extraArgs, v => field.SetValue(target, v));
                foreach (PropertyInfo property in type.GetProperties(flags))
                    if (property.GetCustomAttribute<InjectAttribute>() is InjectAttribute a)
                        Set(property.PropertyType, a.Optional, extraArgs, v => property.SetValue(target, v));
            }
            foreach (Type type in types)
            foreach (MethodInfo method in type.GetMethods(flags).Where(m => m.GetCustomAttribute<InjectAttribute>() != null))
                method.Invoke(target, method.GetParameters().Select(p => Argument(p.ParameterType, p.IsOptional, extraArgs)).ToArray());
        }

        private void Set(Type type, bool optional, object[] extraArgs, Action<object> set)
        {
            object value = Argument(type, optional, extraArgs);
            if (value != null) set(value);
        }

        private object Argument(Type type, bool optional, object[] extraArgs)
        {
            object extra = extraArgs?.FirstOrDefault(a => a != null && type.IsInstanceOfType(a));
            if (extra != null) return extra;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(LazyInject<>))
                return Activator.CreateInstance(type, this);
            return optional ? TryResolve(type) : Resolve(type);
        }
    }

    public class ConcreteBinder<T>
    {
        private readonly DiContainer container;
        internal readonly Binding Binding;

        internal ConcreteBinder(DiContainer container, Binding binding)
        {
            this.container = container;
            Binding = binding;
        }

        public ConcreteBinder<TConcrete> To<TConcrete>() where TConcrete : T
        {
            Binding.Provider = _ => container.Instantiate(typeof(TConcrete));
            return new ConcreteBinder<TConcrete>(container, Binding);
        }

        public ConcreteBinder<T> FromMethod(Func<InjectContext, T> method)
        {
            Binding.Provider = context => method(context);
            return this;
        }

        public ConcreteBinder<T> FromInstance(T instance)
        {
            Binding.Provider = _ => instance;
            return this;
        }

        /// <summary>The first such component among the loaded scenes' objects.</summary>
        public ConcreteBinder<T> FromComponentInHierarchy()
        {
            // Searches every loaded scene, whereas Zenject, for a scene context, looks only within
            // that context's own scene hierarchy.
            Binding.Provider = _ => Engine.AllObjects.SelectMany(g => g.GetComponents<T>()).FirstOrDefault();
            return this;
        }

        /// <summary>The component is injected before it gets Awake.</summary>
        public ConcreteBinder<T> FromNewComponentOnNewGameObject()
        {
            Binding.Provider = _ =>
            {
                var go = new GameObject(typeof(T).Name);
                go.SetActive(false);
                Component component = go.AddComponent(typeof(T));
                container.Inject(component);
                go.SetActive(true);
                return component;
            };
            return this;
        }

        /// <summary>
        /// AsSingle only caches within this one binding, exactly as AsCached does, whereas in
        /// Zenject all AsSingle bindings to the same concrete type share one instance.
        /// </summary>
        public void AsSingle() => Binding.Cache = true;
        public void AsCached() => Binding.Cache = true;
        public void AsTransient() => Binding.Cache = false;
    }

    public class InstanceBinder
    {
        private readonly DiContainer container;
        private readonly Binding binding;

        internal InstanceBinder(DiContainer container, Binding binding)
        {
            this.container = container;
            this.binding = binding;
        }

        public void AsSingle() { }

        /// <summary>Drops this binding when the contract is bound already, here or in a parent container.</summary>
        public void IfNotBound()
        {
            if (container.HasBinding(binding.Contracts[0], binding)) container.Remove(binding);
        }
    }

    public class LazyInject<T>
    {
        private readonly DiContainer container;
        private T value;
        private bool resolved;

        public LazyInject(DiContainer container) => this.container = container;

        public T Value
        {
            get
            {
                if (!resolved)
                {
                    value = container.Resolve<T>();
                    resolved = true;
                }
                return value;
            }
        }
    }

    public abstract class PlaceholderFactoryBase
    {
        internal Func<object[], object> Provider;
        protected object CreateInternal(params object[] args) =>
            Provider?.Invoke(args) ?? throw new ZenjectException($"{GetType().Name} has no binding");
    }

    public class PlaceholderFactory<TValue> : PlaceholderFactoryBase
    {
    }

    public interface IFactory<TParam1, TValue>
    {
        TValue Create(TParam1 param1);
    }

    public class PlaceholderFactory<TParam1, TValue> : PlaceholderFactoryBase, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param1) => (TValue)CreateInternal(param1);
    }

    public class PlaceholderFactory<TParam1, TParam2, TParam3, TParam4, TValue> : PlaceholderFactoryBase
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4) =>
            (TValue)CreateInternal(param1, param2, param3, param4);
    }

    public class FactoryBinderBase<TValue, TFactory> where TFactory : PlaceholderFactoryBase
    {
        protected readonly DiContainer Container;
        private Func<object[], object> provider;

        internal FactoryBinderBase(DiContainer container)
        {
            Container = container;
            provider = args => container.Instantiate(typeof(TValue), args);
            Binding binding = container.Add(typeof(TFactory));
            binding.Cache = true;
            binding.Provider = _ =>
            {
                var factory = (TFactory)Activator.CreateInstance(typeof(TFactory), true);
                factory.Provider = args => provider(args);
                container.Inject(factory);
                return factory;
            };
        }

        protected void Use(Func<object[], object> method) => provider = method;

        public void FromNew() => Use(args => Container.Instantiate(typeof(TValue), args));
    }

    public class FactoryBinder<TValue, TFactory> : FactoryBinderBase<TValue, TFactory> where TFactory : PlaceholderFactoryBase
    {
        internal FactoryBinder(DiContainer container) : base(container) { }
        public void FromMethod(Func<DiContainer, TValue> method) => Use(_ => method(Container));
    }

    public class FactoryBinder<TParam1, TValue, TFactory> : FactoryBinderBase<TValue, TFactory> where TFactory : PlaceholderFactoryBase
    {
        internal FactoryBinder(DiContainer container) : base(container) { }

        /// <summary>Each creation goes through a new instance of the given factory.</summary>
        public void FromFactory<TCustomFactory>() where TCustomFactory : IFactory<TParam1, TValue> =>
            Use(a => Container.Instantiate<TCustomFactory>().Create((TParam1)a[0]));
    }

    public class FactoryBinder<TParam1, TParam2, TParam3, TParam4, TValue, TFactory> : FactoryBinderBase<TValue, TFactory>
        where TFactory : PlaceholderFactoryBase
    {
        internal FactoryBinder(DiContainer container) : base(container) { }

        public void FromMethod(Func<DiContainer, TParam1, TParam2, TParam3, TParam4, TValue> method) =>
            Use(a => method(Container, (TParam1)a[0], (TParam2)a[1], (TParam3)a[2], (TParam4)a[3]));
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject] private DiContainer _container;
        protected DiContainer Container => _container;
        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        [Inject] private DiContainer _container;
        protected DiContainer Container => _container;
        public abstract void InstallBindings();
    }

    /// <summary>Runs the scene's installers in its Awake (it is the scene's first object), then injects
    /// every component of the scene before they get their own Awake. Its container's parent is that of
    /// a loaded scene's context whose ContractNames hold one of its ParentContractNames.</summary>
    public class SceneContext : MonoBehaviour
    {
        private static readonly List<SceneContext> Loaded = new List<SceneContext>();
        public List<ScriptableObjectInstaller> ScriptableObjectInstallers = new List<ScriptableObjectInstaller>();
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        public List<string> ContractNames = new List<string>();
        public List<string> ParentContractNames = new List<string>();
        public DiContainer Container { get; private set; }

        private void OnDestroy() => Loaded.Remove(this);

        private void Awake()
        {
            // When no loaded context matches, including when ParentContractNames is empty, the
            // container gets no parent, whereas Zenject uses the ProjectContext container as the
            // parent when no parent contract names are given.
            Container = new DiContainer(Loaded.LastOrDefault(c => c.ContractNames.Intersect(ParentContractNames).Any())?.Container);
            Loaded.Add(this);
            foreach (object installer in ScriptableObjectInstallers.Cast<object>().Concat(Installers))
            {
                Container.Inject(installer);
                if (installer is MonoInstaller mono) mono.InstallBindings();
                else ((ScriptableObjectInstaller)installer).InstallBindings();
            }
            Container.FlushInjectQueue();
            // After this scene-wide injection nothing calls Initialize on bound IInitializable
            // objects, which Zenject does once the scene has been injected.
            foreach (GameObject root in gameObject.scene.GetRootGameObjects())
            foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
                if (behaviour != this && !(behaviour is MonoInstaller)) Container.Inject(behaviour);
        }
    }
}
