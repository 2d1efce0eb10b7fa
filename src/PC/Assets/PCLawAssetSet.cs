/*
 * The set of authored laws, created from the asset menu.
 */
using UnityEngine;

namespace PC.Laws
{
    [CreateAssetMenu(fileName = "PCLawAssetSet", menuName = "PC/Assets/Laws")]
    public class PCLawAssetSet : PCAssetSet<PCLawAsset> { }
}
