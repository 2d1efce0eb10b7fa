namespace PC.Logistics
{
	using PC.TerrainGrid;
	using UnityEngine;

	/// <summary>
	/// The logistic point of a tile of the game's map.
	/// </summary>
	public class PCLogisticPoint : PCAbstractLogisticPoint<PCLogisticPoint, PCLogisticPath, PCPathFindingData, PCAStarNode>
	{
		[field: SerializeField] public PCTerrainGridTile Tile { get; private set; }

		protected override bool CachePaths => true;

		public void Initialize(PCTerrainGridTile tile, Vector2Int tilePosIndex)
		{
			this.Tile = tile;
			this.Initialize(tilePosIndex);
		}
	}
}
