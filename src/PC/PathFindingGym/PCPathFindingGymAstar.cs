/*
 * A* search over gym tiles. A path may start only when both endpoint tiles have a non-negative
 * structure weight. Every neighbour passes the per-search check, and each start notifies the
 * output data after the base setup.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using IXRANEX.Pathfinding;

namespace PC.PathFindingGym
{
    public class PCPathFindingGymAstar : VMAStar<PCPathFindingGymAstarNode, PCPathFindingGymPathFindingData>
    {
        public PCPathFindingGymAstar(int threads) : base(threads)
        {
        }

        protected override bool CanStartPathFinding(PCPathFindingGymAstarNode start, PCPathFindingGymAstarNode goal, PCPathFindingGymPathFindingData outputData)
        {
            return start.Tile.StructureData.Weight >= 0.0f && goal.Tile.StructureData.Weight >= 0.0f;
        }

        protected override bool IsNeighborAvailableForNode(PCPathFindingGymAstarNode node, PCPathFindingGymAstarNode neighbor, PCPathFindingGymPathFindingData outputData)
        {
            // Always true, which leaves blocking to each node's IsAvailable.
            return true;
        }

        protected override void OnStartPathFinding(PCPathFindingGymAstarNode start, PCPathFindingGymAstarNode goal, PCPathFindingGymPathFindingData outputData)
        {
            // The base setup runs before the notification.
            base.OnStartPathFinding(start, goal, outputData);
            outputData.NotifyPathfindingCalculationStarted();
        }
    }
}
