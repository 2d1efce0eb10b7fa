/*
 * Builds and tears down the runtime side of a list of save/load assets. PreInitialize must run
 * first, because it creates the runtime state. Initialize then fills that state with one archetype
 * per asset, keyed by the asset's Id. Clear later destroys the state together with the archetypes
 * and their instances. PreInitialize also returns the state, so a caller can register it
 * elsewhere.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace IXRANEX.Gyms.SaveLoad
{
    [CreateAssetMenu(menuName = "IXRANEX/Gyms/SaveLoad/AssetManager", fileName = "VMSaveLoadAssetManager")]
    public class VMSaveLoadAssetManager : VMSerializableScriptableObject
    {
        public VMSaveLoadAssetManagerRuntimeState RuntimeState;
        public List<VMSaveLoadAsset> Assets;

        public VMSaveLoadAssetManagerRuntimeState PreInitialize()
        {
            this.RuntimeState = this.GenericFactory.Create<VMSaveLoadAssetManagerRuntimeState>(this);
            return this.RuntimeState;
        }

        public void Initialize()
        {
            foreach (VMSaveLoadAsset asset in Assets)
            {
                // Each archetype is created with the state as its factory argument, then bound to
                // its asset so that its Id is readable before it is added. Dictionary.Add throws
                // when a second asset has the same Id.
                VMSaveLoadAssetRuntimeArchtype runtimeArchtype = this.GenericFactory.Create<VMSaveLoadAssetRuntimeArchtype>(this.RuntimeState);
                runtimeArchtype.Initialize(asset);
                this.RuntimeState.Id2AssetRuntimeArchtypes.Add(runtimeArchtype.Id, runtimeArchtype);
            }
        }

        /// <summary>
        /// Clear does nothing if PreInitialize never ran. Archetypes are destroyed, with the
        /// instances they hold, before the state that holds them in its dictionary.
        /// </summary>
        public void Clear()
        {
            if (this.RuntimeState == null)
            {
                return;
            }

            foreach (VMSaveLoadAssetRuntimeArchtype runtimeArchtype in this.RuntimeState.Id2AssetRuntimeArchtypes.Values)
            {
                foreach (VMSaveLoadAssetRuntimeInstance runtimeInstance in runtimeArchtype.Instances)
                {
                    DestroyImmediate(runtimeInstance);
                }

                DestroyImmediate(runtimeArchtype);
            }

            DestroyImmediate(this.RuntimeState);
        }
    }
}
