using System.Collections.Generic;
using UnityEngine;

namespace IXRANEX
{
    /// <summary>
    /// The authored assets that a save refers to by name, so that each comes back as the asset itself.
    /// </summary>
    [CreateAssetMenu(menuName = "IXRANEX/Serialization/AssetDatabase", fileName = "VMSerializationAssetDatabase")]
    public class VMSerializationAssetDatabase : VMScriptableObject
    {
        [SerializeField] private List<VMScriptableObject> Assets = new List<VMScriptableObject>();

        public string GetName(object value)
        {
            return value is VMScriptableObject asset && this.Assets.Contains(asset) ? asset.name : null;
        }

        public VMScriptableObject Get(string name)
        {
            return this.Assets.Find(asset => asset.name == name);
        }
    }
}
