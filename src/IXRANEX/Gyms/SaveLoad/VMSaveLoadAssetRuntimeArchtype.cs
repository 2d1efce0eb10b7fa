/*
 * Runtime counterpart of one asset: it takes its Id and object name from the asset and creates
 * numbered instances of itself.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using PC;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace IXRANEX.Gyms.SaveLoad
{
    public class VMSaveLoadAssetRuntimeArchtype : VMSaveLoadAssetRuntimeGeneric<VMSaveLoadAsset>
    {
        /// <summary>
        /// Reads through to the asset, so it fails until Initialize has set one.
        /// </summary>
        public string Id => this.Asset.Id;
        public List<VMSaveLoadAssetRuntimeInstance> Instances = new List<VMSaveLoadAssetRuntimeInstance>();

        public void Initialize(VMSaveLoadAsset asset)
        {
            this.Asset = asset;
            this.name = this.Asset.Id;
        }

        public void CreateInstance()
        {
            VMSaveLoadAssetRuntimeInstance instance = this.GenericFactory.Create<VMSaveLoadAssetRuntimeInstance>(this);
            // Named by its index before the add, so the first instance is "0" and the second "1".
            instance.name = this.Instances.Count.ToString();
            instance.Initialize(this);
            this.Instances.Add(instance);
        }
    }
}
