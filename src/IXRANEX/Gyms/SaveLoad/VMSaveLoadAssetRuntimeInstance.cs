/*
 * Runtime instance created by an archetype, holding a serialized back reference to it and a set of
 * fields of differing shapes. These include properties with public and private setters, a nested
 * plain class, engine types, tuples, lists and dictionaries. Initialize depends on the injected
 * asset manager, whose runtime state must already exist, and subscribes the instance to that
 * state's test event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using PC;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace IXRANEX.Gyms.SaveLoad
{
    public class VMSaveLoadAssetRuntimeInstance : VMSerializableScriptableObject, ITestInterface
    {
        /// <summary>
        /// Initialize reads RuntimeState through this field, so injection has to happen before
        /// Initialize runs.
        /// </summary>
        [Inject] private VMSaveLoadAssetManager AssetManager;

        [field: SerializeField]
        public string PropertyPrivateSet { get; private set; }
        [field: SerializeField]
        public string PropertyPublic { get; set; }
        
        public InternalClass InternalReference;
        public Vector3 Vector;
        public PCGameController GameController;

        [SerializeField] 
        public (VMSaveLoadAssetRuntimeInstance, int) Tuple;
        [SerializeField] 
        public Tuple<string, int> SimpleTypeTuple;
        public (string, int) SystemTuple;
        
        public List<PCGameController> GameControllersList = new List<PCGameController>();
        public Dictionary<string, PCGameController> GameControllersDictionary = new Dictionary<string, PCGameController>(); 
        [SerializeField] 
        public List<(ITestInterface, int)> TupleList = new List<(ITestInterface, int)>();
        
        [SerializeField] 
        private VMSaveLoadAssetRuntimeArchtype PrivateSerializedReference;

        public void Initialize(VMSaveLoadAssetRuntimeArchtype archtype)
        {
            this.PrivateSerializedReference = archtype;
            this.InternalReference = new InternalClass();
            // The value is the archetype's object name, which the archetype sets to its asset Id.
            this.InternalReference.Value = archtype.name;
            // After this, raising EventTest on the state logs this instance's name through
            // OnEvent.
            this.AssetManager.RuntimeState.EventTest += this.OnEvent;
        }

        private void SetInternalReference()
        {
            // Looks up the archetype with Id "0"; the indexer throws if that key is absent, and
            // ElementAtOrDefault yields null when that archetype has no instances.
            this.InternalReference.RuntimeInstance = this.AssetManager.RuntimeState.Id2AssetRuntimeArchtypes["0"].Instances.ElementAtOrDefault(0);
        }

        private void SetTuples()
        {
            this.Tuple = (this.AssetManager.RuntimeState.Id2AssetRuntimeArchtypes["0"].Instances.ElementAtOrDefault(0), 5);
            this.SimpleTypeTuple = new Tuple<string, int>("test", 7);
            this.SystemTuple = ("test2", 8);
            TupleList.Add((this.AssetManager.RuntimeState.Id2AssetRuntimeArchtypes["0"].Instances.ElementAtOrDefault(0), 6));
        }

        private void OnEvent()
        {
            Debug.Log($"OnEvent[{this.name}]");
        }
        
        [Serializable]
        public class InternalClass
        {
            public string Value;
            public VMSaveLoadAssetRuntimeInstance RuntimeInstance;
        }
    }
}
