/*
 * A path between two gym logistic points that owns its path-finding data and tracks whether that
 * data has been calculated. Initialize builds fresh data from the points' tile positions, with
 * OnCalculated as the completion callback. Calculate either hands the data to the injected path
 * finder or, when the path is already calculated, calls OnCalculated at once. OnCalculated first
 * runs the one-shot OnCalculatedEvent listeners, then the persistent Calculated event. Release
 * clears the flag and the recalculation listeners, then releases the data.
 */
using PC.Logistics;
using System;
using UnityEngine;
using VM;
using VM.Pathfinding;
using Zenject;

namespace PC.PathFindingGym
{
    public class PCPathFindingGymLogisticPath : VMSerializableScriptableObject, ILogisticPath<PCPathFindingGymLogisticPoint, PCPathFindingGymLogisticPath, PCPathFindingGymPathFindingData, PCPathFindingGymAstarNode>
    {
        [field: SerializeField]
        public PCPathFindingGymPathFindingData PathFindingData { get; private set; }

        [field: SerializeField]
        public event Action<PCPathFindingGymLogisticPath> Calculated;

        [SerializeField]
        private PCPathFindingGymLogisticPoint Source;
        [SerializeField]
        private PCPathFindingGymLogisticPoint Destination;
        [SerializeField]
        private bool _IsCalculated;

        [Inject]
        private PCPathFindingGymPathFinding PathFinding;

        [field: SerializeField]
        public event Action<PCPathFindingGymLogisticPath> EventPathDestroyed;
        public event Action<PCPathFindingGymLogisticPath> EventNonSerializedPathDestroyed;

        [field: SerializeField]
        public event Action<PCPathFindingGymLogisticPath> OnCalculatedEvent;
        [field: SerializeField]
        public event Action<PCPathFindingGymLogisticPath> EventReleased;
        [field: SerializeField]
        private event Action<PCPathFindingGymLogisticPath> OnRecalculatingEvent;

        public bool Exists() => PathFindingData != null && PathFindingData.Exists();

        public PCPathFindingGymLogisticPoint GetSource() { return Source; }
        public PCPathFindingGymLogisticPoint GetDestination() { return Destination; }
        public bool IsCalculated() { return _IsCalculated; }

        /// <summary>
        /// The DistanceSquared result between the two tile indices, truncated to int.
        /// </summary>
        public int StraightCost { get => (int)Source.TilePosIndex.DistanceSquared(Destination.TilePosIndex); }

        public int GetLogisticValue() => (int)PathFindingData.PathValue;

        public void Initialize(
            PCPathFindingGymLogisticPoint source, 
            PCPathFindingGymLogisticPoint destination,
            PCDataTilesTuple.EType allowedTerrain,
            PCPathFindingDataModifiers modifiers,
            bool calculate = false,
            bool isHighPriority = false)
        {
            // The flag is reset because the data created below replaces any earlier data and has
            // not been calculated.
            _IsCalculated = false;

            Source = source;
            Destination = destination;
            PathFindingData = GenericFactory
                .Create<PCPathFindingGymPathFindingData>()
                .Initialize(
                    source.TilePosIndex,
                    destination.TilePosIndex,
                    OnCalculated,
                    allowedTerrain,
                    modifiers);
            if (calculate)
            {
                // Passing null adds no listener, so only Calculated subscribers hear about this
                // calculation.
                Calculate(null);
            }
        }

        public void Calculate(Action<PCPathFindingGymLogisticPath> onCalculated)
        {
            // The listener is added before the check so it also runs on the already-calculated
            // branch.
            OnCalculatedEvent += onCalculated;
            if (IsCalculated())
            {
                OnCalculated(PathFindingData);

                return;
            }
            PathFinding.PreparePath(PathFindingData);
        }

        public void OnCalculated(PCPathFindingGymPathFindingData pathFindingData)
        {
            _IsCalculated = true;

            OnCalculatedEvent?.Invoke(this);
            // Cleared after invoking, so every listener given to Calculate or NotifyOnCalculated
            // fires once. Listeners added during the invoke are dropped too.
            OnCalculatedEvent = null;
            
            Calculated?.Invoke(this);
        }

        private void OnRecalculate()
        {
            // Only a calculated path is disabled and reported, so calling this repeatedly fires
            // the recalculation listeners once.
            if (_IsCalculated)
            {
                PathFindingData.SetState(EPathState.Disabled);
                _IsCalculated = false;
                OnRecalculatingEvent?.Invoke(this);
            }
        }

        public void NotifyOnCalculated(Action<PCPathFindingGymLogisticPath> listener) { OnCalculatedEvent += listener; }
        public void NotifyOnRecalculating(Action<PCPathFindingGymLogisticPath> onPathRecalculating)
        {
            // Removing before adding means repeated registration of the same delegate leaves one
            // subscription.
            OnRecalculatingEvent -= onPathRecalculating;
            OnRecalculatingEvent += onPathRecalculating;
        }
        public void UnnotifyOnRecalculating(Action<PCPathFindingGymLogisticPath> onPathRecalculating) { OnRecalculatingEvent -= onPathRecalculating; }

        public void Release(Action<PCPathFindingGymLogisticPath> onPathRecalculating = null)
        {
            _IsCalculated = false;
            OnRecalculatingEvent = null;
            PathFindingData.Release();

            EventReleased?.Invoke(this);
        }

        public bool ExistPathFindingData => PathFindingData != null;

        public PCPathFindingGymPathFindingData GetPathFindingData => PathFindingData;

        public int GetRegisteredUsersCount { get; }
    }
}
