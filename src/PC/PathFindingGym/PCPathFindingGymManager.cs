/*
 * Scriptable-object root holding the structures and map data assets that the gym controller reads
 * on Awake and on every reload.
 */
using UnityEngine;
using VM;

namespace PC.PathFindingGym
{
    [CreateAssetMenu(fileName = "PCPathFindingGymManager", menuName = "PC/Tests/Gyms/PCPathFindingGym/Manager")]
    public class PCPathFindingGymManager : VMRoot
    {
        [field: SerializeField]
        public PCPathFindingGymStructuresData StructuresData { get; private set; }

        [field: SerializeField]
        public PCPathFindingGymMapData MapData { get; private set; }
    }
}
