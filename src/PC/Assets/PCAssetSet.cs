using System.Collections.Generic;
using UnityEngine;

namespace PC
{
    /// <summary>
    /// The authored assets of one kind.
    /// </summary>
    public class PCAssetSet<TAsset> : VMScriptableObject
    {
        [SerializeField]
        private List<TAsset> Assets = new List<TAsset>();

        public IReadOnlyList<TAsset> GetAssets() => this.Assets;
    }
}
