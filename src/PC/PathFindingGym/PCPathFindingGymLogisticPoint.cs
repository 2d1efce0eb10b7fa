/*
 * A gym logistic point whose path caching follows the injected path list controller's EnableCache
 * flag, read each time CachePaths is queried.
 */
using PC.Logistics;
using UnityEngine;
using VM;
using VM.Pathfinding;
using Zenject;

namespace PC.PathFindingGym
{
    public class PCPathFindingGymLogisticPoint 
        : PCAbstractLogisticPoint<PCPathFindingGymLogisticPoint, PCPathFindingGymLogisticPath, PCPathFindingGymPathFindingData, PCPathFindingGymAstarNode>
    {
        [Inject]
        private PCPathFindingGymPathListController PathsController;

        protected override bool CachePaths => PathsController.EnableCache;
    }
}
