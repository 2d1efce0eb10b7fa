using System;
using UnityEngine;
using Zenject;

namespace IXRANEX
{
    /// <summary>
    /// An installer whose root can be observed: VMSetRoot binds the root that the installer hands on,
    /// so the scene's game controller gets it by injection.
    /// </summary>
    public abstract class VMObservableScriptableObjectInstaller : ScriptableObjectInstaller
    {
        public Action<VMRoot> VMSetRoot;

        protected virtual void OnEnable()
        {
            this.VMSetRoot = root => this.Container.BindInstance(root);
        }

        /// <summary>
        /// Binds the asset and injects it once the installers are done.
        /// </summary>
        protected void QueueInstance<T>(T instance)
        {
            this.Container.BindInstance(instance);
            this.Container.QueueForInject(instance);
        }

        protected void QueueInstance<T, TInterface>(T instance) where T : TInterface
        {
            this.QueueInstance(instance);
            this.BindInterfaceToInstance<T, TInterface>(instance);
        }

        protected void BindInterfaceToInstance<T, TInterface>(T instance) where T : TInterface
        {
            this.Container.Bind<TInterface>().FromInstance(instance);
        }

        /// <summary>
        /// A binding's method: a new injected instance of T.
        /// </summary>
        public T CreateScriptableObject<T>(InjectContext context) where T : ScriptableObject
        {
            return (T)context.Container.Instantiate(typeof(T));
        }

        /// <summary>
        /// A factory's method: a new injected instance of T.
        /// </summary>
        public T CreateScriptableObject<T>(DiContainer container) where T : ScriptableObject
        {
            return (T)container.Instantiate(typeof(T));
        }

        /// <summary>
        /// The generic factory's method: a new injected instance of the given type, parented when asked.
        /// </summary>
        public T CreateScriptableObject<T>(DiContainer container, Type type, bool setParent, Type parentType, object parent)
            where T : VMSerializableScriptableObject
        {
            var created = (T)container.Instantiate(type);
            created.name = type.Name;
            if (setParent)
            {
                created.SetParent((VMScriptableObject)parent);
            }

            return created;
        }
    }

    /// <summary>
    /// Clones a prefab under a parent and injects the clone before it wakes.
    /// </summary>
    public class GenericMonoFactory : PlaceholderFactory<MonoBehaviour>
    {
        [Inject]
        private DiContainer Container;

        public T Create<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent) where T : Component
        {
            var holder = new GameObject(nameof(GenericMonoFactory));
            holder.SetActive(false);
            T clone = UnityEngine.Object.Instantiate(prefab, position, rotation, holder.transform);
            this.Container.InjectGameObject(clone.gameObject);
            clone.transform.SetParent(parent);
            UnityEngine.Object.DestroyImmediate(holder);
            return clone;
        }
    }
}
