/*
 * The authored citizen statuses, created from the asset menu.
 */
using UnityEngine;

namespace PC.Citizens.Needs
{
    [CreateAssetMenu(fileName = "PCCitizenStatusAssetSet", menuName = "PC/Assets/CitizenStatuses")]
    public class PCCitizenStatusAssetSet : PCAssetSet<PCCitizenStatusAsset> { }
}
