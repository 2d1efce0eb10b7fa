/*
 * Base for runtime objects that keep a serialized reference to the asset they were made from.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using PC;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace IXRANEX.Gyms.SaveLoad
{
    public class VMSaveLoadAssetRuntimeGeneric<TAsset> : VMSerializableScriptableObject where TAsset : VMScriptableObject
    {
        [SerializeField] public TAsset Asset;
    }
}
