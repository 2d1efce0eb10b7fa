/*
 * Moves a sprite along a calculated path to show travel over time. As a time client, it advances
 * its travelled cost on each logistic tick and loops to the start once the path value is reached.
 * Between ticks, Update interpolates the travelled cost by the fraction of the tick that has
 * elapsed. It then finds which half-segment that cost falls in and places the sprite by tile size.
 * It hides itself when the path has fewer than two nodes.
 */
using TMPro;
using UnityEngine;
using VM;
using VM.Pathfinding;
using Zenject;

namespace PC.PathFindingGym
{
    public class PCPathFindingGymPathCapsule : MonoBehaviour, ITimeClient
    {
        [Inject]
        private ITimeManager TimeManager;

        [Inject]
        private PCDefaults Defaults;

        [Inject]
        private PCPathFindingGymController GymController;

        [Inject]
        private PCPathFindingGymPathListController PathController;

        [SerializeField]
        private SpriteRenderer Visualization;

        private float TickTimer;
        private float LogisticTick;

        private int CurrentTraveledPosition;
        private float PreviousTraveledPosition;
        private float VisualTraveledPosition;

        private PCPathFindingGymLogisticPath GymLogisticPath;

        [SerializeField]
        private Color DefaultColor;

        [SerializeField]
        private Color HighlightColor;

        public void Initialize(PCPathFindingGymLogisticPath path)
        {
            GymLogisticPath = path;

            // The length of one logistic tick. TickTimer / LogisticTick is the elapsed fraction
            // used for interpolation.
            LogisticTick = Defaults.BaseTickFrequency * Defaults.BaseTicksPerLogisticTick;

            ResetPath();

            // Unregistering first keeps a re-initialized capsule from being registered twice.
            TimeManager.UnregisterClient(this);
            TimeManager.RegisterClient(this, Defaults.BaseTicksPerLogisticTick);
            gameObject.TrySetActive(true);
        }

        private void ResetPath()
        {
            TickTimer = 0;

            CurrentTraveledPosition = 0;
            PreviousTraveledPosition = 0;
            VisualTraveledPosition = 0;
        }

        private void Update()
        {
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            // At least two nodes are needed to form a segment.
            if (GymLogisticPath == null
                || GymLogisticPath.PathFindingData.AStarNodes == null
                || GymLogisticPath.PathFindingData.AStarNodes.Count <= 1)
            {
                gameObject.TrySetActive(false);

                return;
            }

            TickTimer += TimeManager.TickDeltaTime;

            // Lerp clamps its factor to [0, 1], so the visual position stops at
            // CurrentTraveledPosition if the timer overshoots.
            VisualTraveledPosition = Mathf.Lerp(PreviousTraveledPosition, CurrentTraveledPosition, TickTimer / LogisticTick);

            // PathCosts holds two cumulative entries per segment. An even index is the half from a
            // node to the midpoint, and an odd index is the half from the midpoint to the next
            // node. For example, costID 3 gives nodeID 1, the second half of node 1 to node 2.
            int costID = GetPathCostIDByTravelCost(VisualTraveledPosition);
            int nodeID = costID / 2;

            // We assume that the first cost is 0! Otherwise we can not divide numbers to [0,1) range!
            var prevCost = GymLogisticPath.PathFindingData.PathCosts[costID];
            // After subtracting, prevCost is the length of this half-segment alone.
            if (costID > 0)
            {
                prevCost -= GymLogisticPath.PathFindingData.PathCosts[costID - 1];
            }

            // For example, with costs [0, 2, 4] and a visual cost of 3, costID is 2 and prevCost
            // is 2, so transitionSize = 1 - (4 - 3) / 2 = 0.5. A zero-length half uses 1 to avoid
            // dividing by zero.
            var transitionSize = prevCost == 0.0f ? 1.0f : 1.0f - (GymLogisticPath.PathFindingData.PathCosts[costID] - VisualTraveledPosition) / prevCost;

            Vector3 position;
            if (costID % 2 == 0)
            {
                position = Vector3.Lerp(GymLogisticPath.PathFindingData.AStarNodes[nodeID].Position, Vector3.Lerp(GymLogisticPath.PathFindingData.AStarNodes[nodeID].Position, GymLogisticPath.PathFindingData.AStarNodes[nodeID + 1].Position, 0.5f), transitionSize);
            }
            else
            {
                position = Vector3.Lerp(Vector3.Lerp(GymLogisticPath.PathFindingData.AStarNodes[nodeID].Position, GymLogisticPath.PathFindingData.AStarNodes[nodeID + 1].Position, 0.5f), GymLogisticPath.PathFindingData.AStarNodes[nodeID + 1].Position, transitionSize);
            }

            SetPosition(position);
        }

        private void SetPosition(Vector3 position)
        {
            var tileSize = GymController.TileSize / 100.0f; //hardcoded pixels per unit (sprite property)
            var halfTileSize = tileSize / 2.0f;
            // With TileSize 25 a tile is 0.25 units, so node (2, 3) lands at the tile centre
            // (0.625, 0.875).
            transform.position = new Vector3(position.x * tileSize + halfTileSize, position.y * tileSize + halfTileSize, 0);
        }

        private int GetPathCostIDByTravelCost(float travelCost)
        {
            // Returns the first index whose cumulative cost reaches travelCost, or the last index
            // when travelCost is beyond every entry.
            var costs = GymLogisticPath.PathFindingData.PathCosts;
            int length = costs.Count;

            for (int i = 0; i < length; i++)
            {
                if (travelCost <= costs[i])
                {
                    return i;
                }
            }

            return length - 1;
        }

        public void OnTick(int tickFrequency)
        {
            // Keeping the old value means Update interpolates over exactly the last step. For
            // example, with PathValue 10 and 3 points per tick the cost runs 0, 3, 6, 9, then
            // reaches 12 and resets to 0.
            PreviousTraveledPosition = CurrentTraveledPosition;
            CurrentTraveledPosition += Defaults.LogisticPointsPerLogisticTick;
            TickTimer = 0.0f;

            if (CurrentTraveledPosition >= GymLogisticPath.PathFindingData.PathValue)
            {
                ResetPath();
            }
        }

        public void Higlight(bool value)
        {
            Visualization.color = value ? HighlightColor : DefaultColor;
        }

        private void OnDestroy()
        {
            if (PCGameController.CanExecuteOnDestroyMethod(this))
            {
                TimeManager?.UnregisterClient(this);
            }
        }
    }
}
