/*
 * Builds a jagged grid of A* nodes, one per map tile, each given the tile and the grid itself.
 * GetNodes picks the start and goal nodes by the data's Start and End coordinates.
 */
using PC.Logistics;
using UnityEngine;
using VM.Pathfinding;

namespace PC.PathFindingGym
{
    public class PCPathFindingGymPathFinding : PathFinding<PCPathFindingGymAstarNode, PCPathFindingGymAstar, PCPathFindingGymPathFindingData>
    {
        public void Initialize(PCPathFindingGymMapInstance mapInstance)
        {
            var width = mapInstance.MapData.Width;
            var height = mapInstance.MapData.Height;

            // A new solver and grid are made on every map reload, so nodes from an earlier map are
            // not reused.
            AStar = new PCPathFindingGymAstar(AStarThreads);

            AStarTiles = new PCPathFindingGymAstarNode[width][];

            for (int i = 0; i < width; i++)
            {
                AStarTiles[i] = new PCPathFindingGymAstarNode[height];

                for (int j = 0; j < height; j++)
                {
                    AStarTiles[i][j] = new PCPathFindingGymAstarNode(AStar.ThreadsToUse, mapInstance.MapTiles[i, j], AStarTiles);
                }
            }
        }

        protected override void GetNodes(PCPathFindingGymPathFindingData pathFindingData, out PCPathFindingGymAstarNode start, out PCPathFindingGymAstarNode goal)
        {
            // Start and End index the grid as [x][y], the same layout as MapTiles[x, y].
            start = AStarTiles[pathFindingData.Start.x][pathFindingData.Start.y];
            goal = AStarTiles[pathFindingData.End.x][pathFindingData.End.y];
        }
    }
}
