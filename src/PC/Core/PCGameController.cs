using UnityEngine;
using Zenject;

namespace PC
{
    /// <summary>
    /// The scene's start: takes the root that an installer hands on, tells it when the scene is
    /// initialized and destroyed, and advances the time manager each frame.
    /// </summary>
    public class PCGameController : MonoBehaviour
    {
        private static bool SceneDestroying;

        [InjectOptional]
        private VMRoot Root;

        [InjectOptional]
        private PCTimeManager TimeManager;

        /// <summary>
        /// False while the scene is being torn down, when game objects that others reference may be
        /// gone already.
        /// </summary>
        public static bool CanExecuteOnDestroyMethod(Object caller) => !SceneDestroying;

        private void Awake()
        {
            SceneDestroying = false;
        }

        private void Start()
        {
            (this.Root as IGameManager)?.OnMainSceneInitialized();
        }

        private void Update()
        {
            this.TimeManager?.UpdateTime(Time.deltaTime);
        }

        private void OnDestroy()
        {
            SceneDestroying = true;
            (this.Root as IGameManager)?.OnMainSceneDestroyed();
        }
    }
}
