using UnityEngine;

namespace PC.Logistics
{
    /// <summary>
    /// The manager of the logistic network; the path-finding gym's installer only holds it.
    /// </summary>
    [CreateAssetMenu(fileName = "PCLogisticManager", menuName = "PC/Managers/LogisticManager")]
    public class PCLogisticManager : VMScriptableObject
    {
    }
}
