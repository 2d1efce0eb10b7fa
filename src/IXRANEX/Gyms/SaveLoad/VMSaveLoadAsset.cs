/*
 * Menu-creatable asset whose Id keys its runtime archetype in the manager.
 */
using UnityEngine;

namespace IXRANEX.Gyms.SaveLoad
{
    [CreateAssetMenu(menuName = "IXRANEX/Gyms/SaveLoad/Asset", fileName = "VMSaveLoadAsset")]
    public class VMSaveLoadAsset : VMSerializableScriptableObject
    {
        public string Id;
    }
}
