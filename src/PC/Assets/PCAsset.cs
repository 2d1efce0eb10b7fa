using System;
using System.Collections.Generic;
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
    /// The authored assets of one kind.
    /// </summary>
    public class PCAssetSet<TAsset> : VMScriptableObject
    {
        [SerializeField]
        private List<TAsset> Assets = new List<TAsset>();

        public IReadOnlyList<TAsset> GetAssets() => this.Assets;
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

namespace PC.Logistics
{
    public class PCResourceAsset : PCAsset<PCDataNamedTuple>
    {
        /// <summary>
        /// The icon as a sprite tag of rich text.
        /// </summary>
        public string TextIcon => $"<sprite name=\"{this.Icon.name}\">";
    }

    [CreateAssetMenu(fileName = "PCResourceAssetSet", menuName = "PC/Assets/Resources")]
    public class PCResourceAssetSet : PCAssetSet<PCResourceAsset> { }
}

namespace PC.Citizens.Needs
{
    public class PCCitizenStatusAsset : PCAsset<PCDataNamedTuple> { }

    public class PCCitizenActivityAsset : PCAsset<PCDataCitizenActivitiesTuple> { }

    [CreateAssetMenu(fileName = "PCCitizenStatusAssetSet", menuName = "PC/Assets/CitizenStatuses")]
    public class PCCitizenStatusAssetSet : PCAssetSet<PCCitizenStatusAsset> { }
}

namespace PC.Laws
{
    public class PCLawAsset : PCAsset<PCDataNamedTuple> { }

    [CreateAssetMenu(fileName = "PCLawAssetSet", menuName = "PC/Assets/Laws")]
    public class PCLawAssetSet : PCAssetSet<PCLawAsset> { }
}

namespace PC.TechTree
{
    public class PCTechTreePerkAsset : PCAsset<PCDataNamedTuple> { }

    [CreateAssetMenu(fileName = "PCTechTreePerksAssetSet", menuName = "PC/Assets/TechTreePerks")]
    public class PCTechTreePerksAssetSet : PCAssetSet<PCTechTreePerkAsset> { }
}

namespace PC.Tokens
{
    public class PCTokenAsset : PCAsset<PCDataNamedTuple> { }

    [CreateAssetMenu(fileName = "PCTokenAssetSet", menuName = "PC/Assets/Tokens")]
    public class PCTokenAssetSet : PCAssetSet<PCTokenAsset> { }
}
