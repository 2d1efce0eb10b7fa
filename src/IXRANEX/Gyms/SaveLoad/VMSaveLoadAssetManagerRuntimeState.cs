/*
 * Holds the archetypes by Id for both Unity and JSON serialization, plus a test event that
 * instances subscribe to in their Initialize and that InvokeEvent raises only when it has
 * subscribers.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace IXRANEX.Gyms.SaveLoad
{
    public class VMSaveLoadAssetManagerRuntimeState : VMSerializableScriptableObject
    {
        [field: SerializeField] public event Action EventTest;

        [SerializeField] [JsonProperty] public Dictionary<string, VMSaveLoadAssetRuntimeArchtype> Id2AssetRuntimeArchtypes = new Dictionary<string, VMSaveLoadAssetRuntimeArchtype>();
        public string TestString = "TestString";

        private void InvokeEvent()
        {
            this.EventTest?.Invoke();
        }
    }
}
