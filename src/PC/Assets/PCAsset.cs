using System;
using UnityEngine;

namespace PC
{
    /// <summary>
    /// An authored asset: its row of data and its icon.
    /// </summary>
    public class PCAsset<TData> : VMScriptableObject
    {
        [field: SerializeField]
        public TData Data { get; private set; }

        [field: SerializeField]
        public Sprite Icon { get; private set; }
    }

    /// <summary>
    /// A row of data that is named by a localization key.
    /// </summary>
    [Serializable]
    public class PCDataNamedTuple
    {
        public string ID;
        public string NameKey;
    }
}
