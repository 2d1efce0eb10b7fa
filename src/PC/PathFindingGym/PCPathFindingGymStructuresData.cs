/*
 * Asset mapping integer IDs to structure descriptions. AssignRuntimeIDs copies each dictionary key
 * into its entry's RuntimeID, so every description knows its own ID.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
namespace PC.PathFindingGym
{
    [CreateAssetMenu(fileName = "PCPathFindingGymStructuresData", menuName = "PC/Tests/Gyms/PCPathFindingGym/StructuresData")]
    public class PCPathFindingGymStructuresData : SerializedScriptableObject
    {
        [SerializeField] private Dictionary<int, PCPathFindingGymStructureData> StructuresData;
        public IReadOnlyDictionary<int, PCPathFindingGymStructureData> Structures => StructuresData;
        public void AssignRuntimeIDs()
        {
            foreach (var pair in StructuresData)
            {
                pair.Value.RuntimeID = pair.Key;
            }
        }
    }
}
