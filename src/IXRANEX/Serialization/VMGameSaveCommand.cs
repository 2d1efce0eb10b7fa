using System;
using Zenject;

namespace IXRANEX
{
    /// <summary>
    /// Saves the roots of the provider: onSaved once they are serialized, onSavedToFile once the file
    /// is written.
    /// </summary>
    public class VMGameSaveCommand : VMSerializableScriptableObject
    {
        [Inject] private ISerializableRootsProvider RootsProvider;
        [Inject] private VMSerializationManager SerializationManager;
        [Inject] private VMSerializationController SerializationController;

        public void Run(string saveName, Action onSaved, Action onSavedToFile)
        {
            string json = this.SerializationManager.Serialize(this.RootsProvider.GetRoots());
            onSaved?.Invoke();
            this.SerializationController.Write(saveName, json);
            onSavedToFile?.Invoke();
        }
    }
}
