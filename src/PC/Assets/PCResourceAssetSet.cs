/*
 * The authored resources, one asset each, created from the asset menu.
 */
using UnityEngine;

namespace PC.Logistics
{
    [CreateAssetMenu(fileName = "PCResourceAssetSet", menuName = "PC/Assets/Resources")]
    public class PCResourceAssetSet : PCAssetSet<PCResourceAsset> { }
}
