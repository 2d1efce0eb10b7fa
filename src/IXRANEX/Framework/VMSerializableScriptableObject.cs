using System;
using UnityEngine;
using Zenject;

namespace IXRANEX
{
    /// <summary>
    /// A runtime object that belongs to a parent in the tree under a VMRoot, and makes its children
    /// through the injected generic factory.
    /// </summary>
    public class VMSerializableScriptableObject : VMScriptableObject
    {
        /// <summary>
        /// Makes an object of the given type (the first argument), parented to the last argument when
        /// the flag is set; the third argument is the parent's type.
        /// </summary>
        public class VMGenericFactory : PlaceholderFactory<Type, bool, Type, object, VMSerializableScriptableObject>
        {
            public T Create<T>(VMScriptableObject parent = null, string name = null) where T : VMSerializableScriptableObject
            {
                var created = (T)this.Create(typeof(T), parent != null, parent?.GetType(), parent);
                if (name != null)
                {
                    created.name = name;
                }

                return created;
            }
        }

        [Inject, NonSerialized]
        protected VMGenericFactory GenericFactory;

        [SerializeField]
        private VMScriptableObject Parent;

        public void SetParent(VMScriptableObject parent)
        {
            this.Parent = parent;
        }
    }
}
