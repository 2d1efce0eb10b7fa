using UnityEngine;
using IXRANEX;
namespace PC.PathFindingGym
{
    /// <summary>
    /// One map tile, holding the tile's structure, its position and a logistic point that path
    /// finding uses.
    /// </summary>
    public class PCPathFindingGymTile : VMSerializableScriptableObject
    {
        [field: SerializeField] public PCPathFindingGymStructureData StructureData { get; private set; }
        [field: SerializeField] public PCPathFindingGymLogisticPoint LogisticPoint { get; private set; }
        [field: SerializeField] public Vector3 Position { get; private set; }
        [SerializeField] private PCPathFindingGymStructuresData StructuresData;
        
        /// <summary>
        /// The structure is set before the logistic point is created. Coordinates are truncated by
        /// the (int) casts, so a position of (3.7, 2.2) gives point (3, 2) and the name "Tile [X:
        /// 3; Y: 2]".
        /// </summary>
        public void Initialize(int structureID, PCPathFindingGymStructuresData structuresData, Vector3 position)
        {
            Position = position;
            StructuresData = structuresData;
            SetStructure(structureID);
            LogisticPoint = GenericFactory.Create<PCPathFindingGymLogisticPoint>(this);
            LogisticPoint.Initialize(new Vector2Int((int)Position.x, (int)Position.y));
            name = "Tile [X: " + ((int)position.x).ToString() + "; Y: " + ((int)position.y).ToString() + "]";
        }
        /// <summary>
        /// An ID missing from StructuresData leaves StructureData as it was, without raising an
        /// error.
        /// </summary>
        public void SetStructure(int structureID)
        {
            if (StructuresData.Structures.TryGetValue(structureID, out var structure))
            {
                StructureData = structure;
            }
        }
    }
}
