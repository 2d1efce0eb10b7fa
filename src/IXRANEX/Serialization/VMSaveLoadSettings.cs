using System.IO;
using UnityEngine;

namespace IXRANEX
{
    [CreateAssetMenu(menuName = "IXRANEX/Serialization/SaveLoadSettings", fileName = "VMSaveLoadSettings")]
    public class VMSaveLoadSettings : VMScriptableObject
    {
        /// <summary>
        /// The folder of the saves, under the working directory.
        /// </summary>
        public string SaveFolder = "Saves";

        public string GetSavePath(string saveName)
        {
            return Path.Combine(Directory.GetCurrentDirectory(), this.SaveFolder, saveName + ".json");
        }
    }
}
