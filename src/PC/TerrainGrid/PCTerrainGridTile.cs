/*
 * A map tile. Initialize stores its path weight and creates an exploration point or a plain
 * logistic point at its grid position. A structure can be set later, and TryGetStructure reports
 * whether one is present.
 */
namespace PC.TerrainGrid
{
	using PC.Logistics;
	using UnityEngine;

	/// <summary>
	/// A tile of the map: its path weight, its logistic point and the structure on it.
	/// </summary>
	public class PCTerrainGridTile : VMSerializableScriptableObject
	{
		[field: SerializeField] public float Weight { get; private set; }
		[field: SerializeField] public PCLogisticPoint LogisticPoint { get; private set; }
		[SerializeField] private PCStructureInstance Structure;

		public void Initialize(Vector2Int position, float weight, bool explorationPoint)
		{
			// The grid manager passes -1 for an impassable tile.
			this.Weight = weight;
			this.LogisticPoint = explorationPoint ? this.GenericFactory.Create<PCLogisticExplorationPoint>(this) : this.GenericFactory.Create<PCLogisticPoint>(this);
			this.LogisticPoint.Initialize(this, position);
		}

		public void SetStructure(PCStructureInstance structure) => this.Structure = structure;

		public bool TryGetStructure(out PCStructureInstance structure)
		{
			structure = this.Structure;
			return structure != null;
		}

		public Vector2Int GetLogisticPosition() => this.LogisticPoint.TilePosIndex;
	}
}
