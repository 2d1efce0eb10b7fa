using System.Collections.Generic;

namespace IXRANEX
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The value under the key, or the default when the key is missing.
        /// </summary>
        public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.GetValueOrDefault(key);
        }
    }
}
