using UnityEngine;

namespace PC.Extensions
{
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
