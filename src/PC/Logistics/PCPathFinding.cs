/*
 * Builds an A* node for each terrain tile in a jagged grid, where node [x][y] matches tile [x, y].
 * A path request's start and end cells are then mapped to the nodes that the base search runs
 * between.
 */
namespace PC.Logistics
{
	using PC.TerrainGrid;
	using VM.Pathfinding;

	/// <summary>
	/// The game scene's path finding over the map's tiles.
	/// </summary>
	public class PCPathFinding : PathFinding<PCAStarNode, PCAStar, PCPathFindingData>
	{
		public void Initialize(PCTerrainGridTile[,] tiles)
		{
			// The A* object is created first because each node is built with its ThreadsToUse.
			this.AStar = new PCAStar(this.AStarThreads);
			this.AStarTiles = new PCAStarNode[tiles.GetLength(0)][];
			for (int x = 0; x < this.AStarTiles.Length; x++)
			{
				this.AStarTiles[x] = new PCAStarNode[tiles.GetLength(1)];
				for (int y = 0; y < this.AStarTiles[x].Length; y++)
				{
					this.AStarTiles[x][y] = new PCAStarNode(this.AStar.ThreadsToUse, tiles[x, y], this.AStarTiles);
				}
			}
		}

		protected override void GetNodes(PCPathFindingData pathFindingData, out PCAStarNode start, out PCAStarNode goal)
		{
			// A start or end cell outside the grid throws IndexOutOfRangeException.
			start = this.AStarTiles[pathFindingData.Start.x][pathFindingData.Start.y];
			goal = this.AStarTiles[pathFindingData.End.x][pathFindingData.End.y];
		}
	}
}
