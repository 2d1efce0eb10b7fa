using System.IO;
using UnityEngine;
using Zenject;

namespace IXRANEX
{
    /// <summary>
    /// The scene's side of saving: writes and reads the save files in the settings' folder.
    /// </summary>
    public class VMSerializationController : MonoBehaviour
    {
        [Inject] private VMSaveLoadSettings Settings;

        public void Write(string saveName, string json)
        {
            string path = this.Settings.GetSavePath(saveName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, json);
        }

        /// <summary>
        /// Null when there is no such save.
        /// </summary>
        public string Read(string saveName)
        {
            string path = this.Settings.GetSavePath(saveName);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }
}
