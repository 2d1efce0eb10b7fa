using UnityEngine;

namespace PC
{
    /// <summary>
    /// A manager asset whose runtime data lives in a state object made at PreInitialize.
    /// </summary>
    public abstract class PCManagerWithState<TState> : VMSerializableScriptableObject
        where TState : VMSerializableScriptableObject
    {
        [SerializeField]
        protected TState State;

        public virtual void PreInitialize()
        {
            this.State = this.GenericFactory.Create<TState>(this);
        }

        public TState GetState() => this.State;
    }

    /// <summary>
    /// What the scene's game controller calls on the root.
    /// </summary>
    public interface IGameManager
    {
        void OnMainSceneInitialized();
        void OnMainSceneDestroyed();
    }
}
