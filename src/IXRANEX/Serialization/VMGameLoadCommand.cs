/*
 * Reads the save's text through the scene's controller and hands it to the manager, which fills
 * each saved root into the provider's object for the root's saved type, then calls onLoaded.
 */
using System;
using UnityEngine;
using Zenject;

namespace IXRANEX
{
    /// <summary>
    /// Fills the roots of the provider, found by their saved types, from a save.
    /// </summary>
    public class VMGameLoadCommand : VMSerializableScriptableObject
    {
        [Inject] private ISerializableRootsProvider RootsProvider;
        [Inject] private VMSerializationManager SerializationManager;
        [Inject] private VMSerializationController SerializationController;

        public void Run(string saveName, Action onLoaded)
        {
            string json = this.SerializationController.Read(saveName);
            // A missing save file reads as null, so this logs and returns without calling
            // onLoaded.
            if (json == null)
            {
                Debug.LogError($"There is no save named {saveName}");
                return;
            }

            this.SerializationManager.Populate(json, this.RootsProvider.GetRoot);
            onLoaded?.Invoke();
        }
    }
}
