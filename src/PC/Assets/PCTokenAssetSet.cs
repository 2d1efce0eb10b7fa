/*
 * The authored tokens, one asset each, created from the asset menu.
 */
using UnityEngine;

namespace PC.Tokens
{
    [CreateAssetMenu(fileName = "PCTokenAssetSet", menuName = "PC/Assets/Tokens")]
    public class PCTokenAssetSet : PCAssetSet<PCTokenAsset> { }
}
