/*
 * A single row in the path list, tied to one logistic path. The row shows the path's endpoints and
 * its calculation state, and it places a capsule on the map when a path exists. Clicks and pointer
 * hovers go back to the list controller, which does the highlighting. When the logistic path is
 * released, the row subscribes to it again so a new calculation shows up.
 */
using IXRANEX.Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PC.PathFindingGym
{
    public class PCPathFindingGymPathView : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
    {
        [SerializeField] private TextMeshProUGUI FromLabel;
        [SerializeField] private TextMeshProUGUI DestLabel;
        [SerializeField] private TextMeshProUGUI State;
        [SerializeField] private Button Button;
        [SerializeField] private Image Background;
        [SerializeField] private Color SelectedColor;
        [SerializeField] private PCPathFindingGymPathCapsule MapVisualizationPrefab;
        private PCPathFindingGymPathCapsule Capsule;
        private PCPathFindingGymPathListController PathListController;
        private Color DefaultBackgroundColor;
        public Vector2Int Source { get; private set; }
        public Vector2Int Destination { get; private set; }
        public PCPathFindingGymLogisticPath LogisticPath { get; private set; }
        
        /// <summary>
        /// The default background color is captured here, before any Select call, so Select(false)
        /// can restore it.
        /// </summary>
        public void Initialize(Vector2Int from, Vector2Int dest, PCPathFindingGymPathListController pathListController, PCPathFindingGymLogisticPath path)
        {
            DefaultBackgroundColor = Background.color;
            Source = from;
            Destination = dest;
            LogisticPath = path;
            PathListController = pathListController;
            FromLabel.SetText("From: " + from.ToString());
            DestLabel.SetText("Dest:  " + dest.ToString());
            Button.onClick.AddListener(OnClick);
            path.EventReleased += OnRelease;
            AssignCallbacks();
        }
        /// <summary>
        /// Removing handlers that were never added is harmless, so AssignCallbacks can call this
        /// unconditionally.
        /// </summary>
        private void ClearCallbacks()
        {
            LogisticPath.Calculated -= OnCalculated;
            LogisticPath.UnnotifyOnRecalculating(RefreshState);
        }
        private void OnRelease(PCPathFindingGymLogisticPath path)
        {
            AssignCallbacks();
        }
        /// <summary>
        /// Clears the handlers first, so a call after a release does not leave two copies of each.
        /// </summary>
        private void AssignCallbacks()
        {
            ClearCallbacks();

            // A path that is already calculated or Ready gets no subscriptions; it shows the cached
            // label and its capsule at once.
            if (!LogisticPath.IsCalculated() && LogisticPath.PathFindingData.PathState != EPathState.Ready)
            {
                LogisticPath.Calculated += OnCalculated;
                LogisticPath.NotifyOnRecalculating(RefreshState);
                RefreshState(LogisticPath);
            }
            else
            {
                State.SetText("Ready (cached)");
                SpawnMapVisualization(LogisticPath);
            }

        }
        /// <summary>
        /// A capsule appears only for a path that exists and has at least one node. It is created
        /// once, at the first node's position under the list's capsule root, then reinitialized on
        /// each recalculation. If this row is highlighted, the capsule is lit to match.
        /// </summary>
        private void SpawnMapVisualization(PCPathFindingGymLogisticPath path)
        {
            if (path.Exists() && path.PathFindingData.AStarNodes.Count > 0)
            {
                if (Capsule == null)
                {
                    Capsule = PathListController.GenericFactory.Create<PCPathFindingGymPathCapsule>(MapVisualizationPrefab, path.PathFindingData.AStarNodes[0].Position, Quaternion.identity, PathListController.CapsulesRoot);
                }
                Capsule.Initialize(path);
                if (PathListController.HighlightedPath == this)
                {
                    Capsule.Higlight(true);
                }
            }
        }
        private void OnCalculated(PCPathFindingGymLogisticPath path)
        {
            SpawnMapVisualization(path);
            RefreshState(path);
        }
        /// <summary>
        /// The state is read from this row's own LogisticPath, while the Ready text uses the path
        /// passed in. For example, timers of 12 and 15 with a value of 3.54 give
        /// "Ready\n(12|15ms|C:3.5)".
        /// </summary>
        private void RefreshState(PCPathFindingGymLogisticPath path)
        {
            switch (LogisticPath.PathFindingData.PathState)
            {
                case EPathState.Calculating:
                    State.SetText("Calculating...");
                    break;
                case EPathState.NotCalculated:
                    State.SetText("Not Calculated");
                    break;
                case EPathState.Ready:
                    State.SetText("Ready\n(" + path.PathFindingData.CalculationTimer + "|" + path.PathFindingData.CalculationTimerFromRequest + "ms" + "|C:" + path.PathFindingData.PathValue.ToString("0.0") + ")");
                    break;
                case EPathState.NotExists:
                    State.SetText("Not Exists");
                    break;
                case EPathState.Interrupted:
                    State.SetText("Interrupted");
                    break;
                default:
                    break;
            }
        }
        public void Select(bool value)
        {
            Background.color = value ? SelectedColor : DefaultBackgroundColor;
        }
        /// <summary>
        /// Clearing first leaves no source, so SetPosition only records this row's source and does
        /// not make a new path.
        /// </summary>
        private void OnClick()
        {
            PathListController.ClearHighlights();
            PathListController.SetPosition(Source);
            PathListController.HighlightPath(this, false, false);
        }
        /// <summary>
        /// A hover highlight sends the previous highlight into the list's cache, and it comes back
        /// on pointer exit.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            PathListController.HighlightPath(this, true, false);
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            PathListController.NotifyHoverEnds();
        }
        public void NotifyHiglight(bool value)
        {
            if (Capsule)
            {
                Capsule.Higlight(value);
            }
        }
        /// <summary>
        /// Drops every subscription before asking the list to remove and destroy this row.
        /// </summary>
        public void Remove()
        {
            LogisticPath.EventReleased -= OnRelease;
            ClearCallbacks();
            PathListController.RemovePath(this);
        }
        /// <summary>
        /// Row and capsule have separate parents, so the capsule has to be destroyed explicitly.
        /// </summary>
        private void OnDestroy()
        {
            if (Capsule != null)
            {
                Destroy(Capsule.gameObject);
            }
        }
    }
}
