/*
 * Grid node for the gym A*, wrapping one tile whose integer x and y are its indices in a shared
 * jagged node array indexed [x][y]. SetNeighbors links up to eight surrounding nodes once, with a
 * cost multiplier of 1 for straight steps and 1.4142 for diagonal ones. IsAvailable sets the node
 * weight for each search from the path check type, and a negative weight blocks the node.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using IXRANEX.Pathfinding;

namespace PC.PathFindingGym
{
    public class PCPathFindingGymAstarNode : VMAStarNode<PCPathFindingGymAstarNode, PCPathFindingGymPathFindingData>
    {
        private const float Sqrt = 1.4142f;
        
        [field: SerializeField] public PCPathFindingGymTile Tile { get; private set; }
        /// <summary>
        /// Shared grid of all nodes: its length bounds x and the length of its first row bounds y,
        /// so every row is taken to be as long as the first.
        /// </summary>
        [SerializeField] private readonly PCPathFindingGymAstarNode[][] AStarTiles;
        /// <summary>
        /// Guards against adding the same neighbours again when SetNeighbors is called more than
        /// once.
        /// </summary>
        [SerializeField] private bool NeighborsInitialized;

        public override Vector3 Position => this.Tile.Position;
        
        public PCPathFindingGymAstarNode(int threads, PCPathFindingGymTile tile, PCPathFindingGymAstarNode[][] aStarTiles) : base(threads)
        {
            this.Tile = tile;
            this.AStarTiles = aStarTiles;
        }
        
        public override void CheckForIgnore(PCPathFindingGymAstarNode start, PCPathFindingGymAstarNode goal, int thread, PCPathFindingGymPathFindingData outputData)
        {}
        
        public override bool IsAvailable(PCPathFindingGymAstarNode start, PCPathFindingGymAstarNode goal, int thread, PCPathFindingGymPathFindingData outputData)
        {
            // Weight is overwritten on each check, so it reflects the path check type of the
            // latest search.
            switch (outputData.PathCheckType)
            {
                case EPathCheckType.AllStructures:
                    this.Weight = 1;
                    break;
                case EPathCheckType.NonZoneStructures:
                case EPathCheckType.SpecifiedZoneStructures:
                    this.Weight = 1;
                    break;
                default:
                    this.Weight = this.Tile.StructureData.Weight;
                    break;
            }

            // For the three structure check types the weight is 1, so the node is always
            // available. Otherwise availability follows the tile's own weight: for example, -1
            // blocks the node.
            return this.Weight >= 0.0f;
        }

        public override void SetNeighbors()
        {
            if (this.NeighborsInitialized)
            {
                return;
            }

            this.NeighborsInitialized = true;
            
            // Example: on a 3 by 3 grid, the tile at (0,0) has no left or lower neighbours, so it
            // gets (0,1), (1,0) and (1,1), three in all; the centre tile gets all eight.
            int leftNeighbourX = (int)this.Tile.Position.x - 1;
            int rightNeighbourX = (int)this.Tile.Position.x + 1;
            int lowerNeighbourY = (int)this.Tile.Position.y - 1;
            int upperNeighbourY = (int)this.Tile.Position.y + 1;


            bool lowerAvailable = lowerNeighbourY >= 0;
            bool upperAvailable = upperNeighbourY < this.AStarTiles[0].Length;

            if (leftNeighbourX >= 0)
            {
                this.AddNeighbour(leftNeighbourX, (int)this.Tile.Position.y, 1);

                if (lowerAvailable)
                {
                    this.AddNeighbour(leftNeighbourX, lowerNeighbourY, PCPathFindingGymAstarNode.Sqrt);
                }

                if (upperAvailable)
                {
                    this.AddNeighbour(leftNeighbourX, upperNeighbourY, PCPathFindingGymAstarNode.Sqrt);
                }
            }

            if (lowerAvailable)
            {
                this.AddNeighbour((int)this.Tile.Position.x, lowerNeighbourY, 1);
            }

            if (upperAvailable)
            {
                this.AddNeighbour((int)this.Tile.Position.x, upperNeighbourY, 1);
            }

            if (rightNeighbourX < this.AStarTiles.Length)
            {
                this.AddNeighbour(rightNeighbourX, (int)this.Tile.Position.y, 1);
                
                if (lowerAvailable)
                {
                    this.AddNeighbour(rightNeighbourX, lowerNeighbourY, PCPathFindingGymAstarNode.Sqrt);
                }

                if (upperAvailable)
                {
                    this.AddNeighbour(rightNeighbourX, upperNeighbourY, PCPathFindingGymAstarNode.Sqrt);
                }
            }
        }

        private void AddNeighbour(int x, int y, float weightMultiplier)
        {
            // Writes into the next free slot and then advances the count, so the neighbour and its
            // multiplier share the same index.
            this.Neighbors[this.NeighborsCount] = this.AStarTiles[x][y];
            this.NeighborsWeightMultipliers[this.NeighborsCount] = weightMultiplier;
            this.IncrementNeighbors();
        }
    }
}
