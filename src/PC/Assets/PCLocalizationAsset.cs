using System.Collections.Generic;
using UnityEngine;

namespace PC.Extensions
{
    /// <summary>
    /// The translations of the localization keys, loaded from Data/Localization.json.
    /// </summary>
    [CreateAssetMenu(fileName = "Localization", menuName = "PC/Localization")]
    public class PCLocalizationAsset : VMScriptableObject
    {
        [SerializeField]
        private Dictionary<string, string> Translations = new Dictionary<string, string>();

        public bool TryGetTranslation(string id, out string translation) => this.Translations.TryGetValue(id, out translation);
    }
}
