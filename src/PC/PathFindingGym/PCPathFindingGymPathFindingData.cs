/*
 * Adds two timers to path-finding data. One starts when the state becomes InProgress, and the
 * other starts when NotifyPathfindingCalculationStarted is called. Any other state stops whichever
 * of them is running, freezing their elapsed times. Release clears the nodes and sets the state to
 * Disabled.
 */
using System.Diagnostics;
using VM;
using VM.Pathfinding;

namespace PC.PathFindingGym
{
    public class PCPathFindingGymPathFindingData : PCAbstractPathFindingData<PCPathFindingGymAstarNode, PCPathFindingGymPathFindingData>
    {
        private Stopwatch _CalculationTimer;
        /// <summary>
        /// _CalculationTimer stays null until NotifyPathfindingCalculationStarted is called.
        /// </summary>
        public long CalculationTimer => _CalculationTimer.ElapsedMilliseconds;

        private Stopwatch _CalculationTimerFromRequest;
        public long CalculationTimerFromRequest => _CalculationTimerFromRequest.ElapsedMilliseconds;

        public override void SetState(EPathState pathState)
        {
            base.SetState(pathState);

            if (pathState == EPathState.InProgress)
            {
                // A new stopwatch on each InProgress makes a repeated request measure from that
                // request.
                _CalculationTimerFromRequest = new Stopwatch();
                _CalculationTimerFromRequest.Start();
            }
            else
            {
                if (_CalculationTimerFromRequest != null
                    && _CalculationTimerFromRequest.IsRunning)
                {
                    _CalculationTimerFromRequest.Stop();
                }

                if (_CalculationTimer != null
                    && _CalculationTimer.IsRunning)
                {
                    _CalculationTimer.Stop();
                }
            }
        }

        public void NotifyPathfindingCalculationStarted()
        {
            _CalculationTimer = new Stopwatch();
            _CalculationTimer.Start();
        }

        public override void Release()
        {
            base.Release();

            AStarNodes = null;
            // Setting Disabled also stops any running timers, so their readings stay fixed after
            // release.
            SetState(EPathState.Disabled);
        }
    }
}
