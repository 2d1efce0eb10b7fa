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

    public static class PCLocalizationExtensions
    {
        private static PCLocalizationAsset Table;

        /// <summary>
        /// The translation of a key; a key that has none is shown as it is, so a missing text is
        /// seen and nothing fails.
        /// </summary>
        public static string GetTranslationFromId(this string id)
        {
            if (!Table)
            {
                Table = Resources.Load<PCLocalizationAsset>("Localization");
            }

            return id != null && Table && Table.TryGetTranslation(id, out string translation) ? translation : id;
        }
    }
}
