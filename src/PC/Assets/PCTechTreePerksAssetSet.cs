/*
 * The authored tech-tree perks, created from the asset menu.
 */
using UnityEngine;

namespace PC.TechTree
{
    [CreateAssetMenu(fileName = "PCTechTreePerksAssetSet", menuName = "PC/Assets/TechTreePerks")]
    public class PCTechTreePerksAssetSet : PCAssetSet<PCTechTreePerkAsset> { }
}
