using UnityEngine;
using Zenject;

namespace PC.Logistics
{
    /// <summary>
    /// The manager of the resources; the path-finding gym's installer only holds it.
    /// </summary>
    [CreateAssetMenu(fileName = "PCResourceManager", menuName = "PC/Managers/ResourceManager")]
    public class PCResourceManager : VMScriptableObject
    {
    }

    /// <summary>
    /// A set of resource amounts, made through its factory.
    /// </summary>
    public class PCResourceSet
    {
        public class Factory : PlaceholderFactory<PCResourceSet>
        {
        }
    }
}
