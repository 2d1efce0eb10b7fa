/*
 * Links logistic paths to the scene's A* search. A path keeps its two points and a path-finding
 * data object, whose state and value the executors read, and it asks for a search only when one is
 * needed. Each node builds its eight-way neighbour list once over the shared node grid and takes
 * its weight from its tile. The search refuses to start when either end is blocked.
 */
namespace PC.Logistics
{
	using IXRANEX.Pathfinding;
	using PC.TerrainGrid;
	using UnityEngine;
	using VM.Pathfinding;
	using Zenject;

	/// <summary>
	/// A path between two logistic points of the map, found by the scene's path finding.
	/// </summary>
	public class PCLogisticPath : VMSerializableScriptableObject, ILogisticPath<PCLogisticPoint, PCLogisticPath, PCPathFindingData, PCAStarNode>
	{
		[Inject] private PCPathFinding PathFinding;

		[SerializeField] private PCLogisticPoint Source, Destination;

		[field: SerializeField] public PCPathFindingData PathFindingData { get; private set; }

		public PCLogisticPoint GetSource() => this.Source;

		public PCLogisticPoint GetDestination() => this.Destination;

		public void Initialize(PCLogisticPoint source, PCLogisticPoint destination, PCDataTilesTuple.EType allowedTerrain, PCPathFindingDataModifiers modifiers, bool calculate = false, bool isHighPriority = false)
		{
			this.Source = source;
			this.Destination = destination;
			// The data is built from the points' tile indices; the search runs now only if
			// calculate is set, and otherwise waits for a later Calculate call.
			this.PathFindingData = this.GenericFactory.Create<PCPathFindingData>(this)
				.Initialize(source.TilePosIndex, destination.TilePosIndex, null, allowedTerrain, modifiers);
			if (calculate)
				this.Calculate();
		}

		/// <summary>
		/// Asks for the path once; a path made before is reused as it is.
		/// </summary>
		public void Calculate()
		{
			// Only an uncalculated path is sent, so a cached path shared by several requests isn't
			// queued again.
			if (this.PathFindingData.PathState == EPathState.NotCalculated)
				this.PathFinding.PreparePath(this.PathFindingData);
		}
	}

	/// <summary>
	/// A tile's node: its eight neighbours (a diagonal step costs √2 times as much), and the tile's
	/// weight, negative where paths can't cross.
	/// </summary>
	public class PCAStarNode : VMAStarNode<PCAStarNode, PCPathFindingData>
	{
		private readonly PCAStarNode[][] Nodes;

		public PCTerrainGridTile Tile { get; }

		public override Vector3 Position => new Vector3(this.Tile.GetLogisticPosition().x, this.Tile.GetLogisticPosition().y, 0);

		public PCAStarNode(int threads, PCTerrainGridTile tile, PCAStarNode[][] nodes) : base(threads)
		{
			this.Tile = tile;
			this.Nodes = nodes;
		}

		public override void SetNeighbors()
		{
			// Neighbours are built once, and later calls keep that list.
			if (this.NeighborsCount > 0)
				return;

			Vector2Int position = this.Tile.GetLogisticPosition();
			for (int x = position.x - 1; x <= position.x + 1; x++)
			{
				for (int y = position.y - 1; y <= position.y + 1; y++)
				{
					// Skips the node itself and any cell off the grid, so a corner gets 3
					// neighbours and an inner node 8; the grid's height is taken from its first
					// column.
					if ((x != position.x || y != position.y) && x >= 0 && y >= 0 && x < this.Nodes.Length && y < this.Nodes[0].Length)
					{
						this.Neighbors[this.NeighborsCount] = this.Nodes[x][y];
						this.NeighborsWeightMultipliers[this.NeighborsCount] = x != position.x && y != position.y ? 1.4142f : 1;
						this.IncrementNeighbors();
					}
				}
			}
		}

		public override void CheckForIgnore(PCAStarNode start, PCAStarNode goal, int thread, PCPathFindingData outputData)
		{
		}

		public override bool IsAvailable(PCAStarNode start, PCAStarNode goal, int thread, PCPathFindingData outputData)
		{
			// The weight is refreshed from the tile on each check, so a change to a tile's weight
			// applies to the next search.
			this.Weight = this.Tile.Weight;
			return this.Weight >= 0;
		}
	}

	public class PCAStar : VMAStar<PCAStarNode, PCPathFindingData>
	{
		public PCAStar(int threads) : base(threads)
		{
		}

		protected override bool CanStartPathFinding(PCAStarNode start, PCAStarNode goal, PCPathFindingData outputData) =>
			start.Tile.Weight >= 0 && goal.Tile.Weight >= 0;

		protected override bool IsNeighborAvailableForNode(PCAStarNode node, PCAStarNode neighbor, PCPathFindingData outputData) => true;
	}
}
