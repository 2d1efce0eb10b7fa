/*
 * Runs a test screen for map path finding. Clicking the map sets a source tile, and each later
 * click builds a path from that same source to the clicked tile. Every path gets a list row
 * (PathView) and a logistic path object, and is drawn into a texture the size of the map that the
 * map material reads as "_PathsTexture". Highlighting paints one path into that texture. Hovering
 * a row shows that path for a moment, and the path it replaced waits in HoverCacheHighlightedPath
 * until the hover ends. Rebuilding the texture also throws away every path and rebuilds them from
 * the map data. Paths holds each logistic path object created, and PathsViews holds the live rows.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using IXRANEX;
using Zenject;
namespace PC.PathFindingGym
{
    public class PCPathFindingGymPathListController : SerializedMonoBehaviour
    {
        [field: SerializeField] public PCPathFindingGymPathFinding PathFinding { get; private set; }

        [SerializeField] private Color StartColor = Color.cyan;
        [SerializeField] private Color PathColor = Color.green;
        [SerializeField] private Color EndColor = Color.yellow;
        /// <summary>
        /// Fully transparent, so painting a tile with this color leaves the map underneath visible.
        /// </summary>
        private Color ClearColor = new Color(0f, 0f, 0f, 0f);

        [SerializeField] private PCPathFindingGymController GymController;
        [SerializeField] private PCPathFindingGymPathView PathView;
        private List<PCPathFindingGymPathView> PathsViews = new List<PCPathFindingGymPathView>();
        private HashSet<PCPathFindingGymLogisticPath> Paths = new HashSet<PCPathFindingGymLogisticPath>();

        [SerializeField] private RectTransform PathViewsRoot;
        [SerializeField] private SpriteRenderer MapRenderer;
        [SerializeField] private TextMeshProUGUI CacheLabel;

        public PCPathFindingGymPathView HighlightedPath { get; private set; }

        private Vector2Int? CurrentSource = null;
        [field: SerializeField] public Transform CapsulesRoot { get; private set; }

        private Texture2D PathsTexture;

        [Inject]
        [SerializeField]
        public IXRANEX.GenericMonoFactory GenericFactory;

        private bool Active;

        /// <summary>
        /// Builds a new set on every call from the logistic paths that live rows refer to.
        /// </summary>
        public HashSet<PCPathFindingGymLogisticPath> UsedPaths => new HashSet<PCPathFindingGymLogisticPath>(PathsViews.Select(p => p.LogisticPath).ToList());

        /// <summary>
        /// Holds the path that was highlighted before a hover began, so NotifyHoverEnds can put it
        /// back. While it is set, the private HighlightPath leaves row backgrounds alone.
        /// </summary>
        private PCPathFindingGymPathView HoverCacheHighlightedPath;

        public bool AreCapsulesActive { get; private set; } = true;
        public bool EnableCache { get; private set; }

        /// <summary>
        /// EnableCache starts false, so this first toggle turns the cache on and fills in its
        /// label. The texture is built once now and again each time the controller raises
        /// EventTextureCreated.
        /// </summary>
        public void Start()
        {
            EnableDisableCache();
            CreatePathsTexture();
            GymController.EventTextureCreated += CreatePathsTexture;
        }
        /// <summary>
        /// Unsubscribing before subscribing keeps Deactivate registered once, however often
        /// Activate is called.
        /// </summary>
        public void Activate()
        {
            GymController.EventStructureSelected -= Deactivate;
            GymController.EventStructureSelected += Deactivate;
            Active = true;
            GymController.SelectedStructure = null;
        }
        private void Deactivate()
        {
            ClearHighlights();
            HighlightPath(HighlightedPath, false);
            Active = false;
        }
        /// <summary>
        /// Input is ignored while inactive or while the cursor is outside the map. A left click
        /// places the source or a destination, and a right click clears the selection.
        /// </summary>
        private void Update()
        {
            if (!Active || !GymController.MapInstance.MapData.IsInMapDimension(GymController.CurrentCoords))
            {
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                SetPosition(GymController.CurrentCoords);
            }
            else if (Input.GetMouseButtonDown(1))
            {
                ClearHighlights();
            }
        }
        public void OnDestroy()
        {
            if (PathsTexture)
            {
                DestroyImmediate(PathsTexture);
            }
        }
        public PCPathFindingGymLogisticPath GetPathFindingData(Vector2Int source, Vector2Int dest)
        {
            // Asks the source tile's logistic point for a path to the destination tile's point,
            // using the Infantry tile type.
            return GymController.MapInstance.MapTiles[source.x, source.y].LogisticPoint.GetPath(GymController.MapInstance.MapTiles[dest.x, dest.y].LogisticPoint, PCDataTilesTuple.EType.Infantry);
        }
        /// <summary>
        /// Initialize runs before Calculate so the row has subscribed to the path's events before
        /// calculation starts. SetAsFirstSibling puts the newest row at the top of the list.
        /// </summary>
        private PCPathFindingGymPathView CreatePath(Vector2Int source, Vector2Int dest)
        {
            var pathView = Instantiate(PathView, PathViewsRoot);
            var logisticPath = GetPathFindingData(source, dest);
            Paths.Add(logisticPath);
            pathView.Initialize(source, dest, this, logisticPath);

            pathView.transform.SetAsFirstSibling();
            PathsViews.Add(pathView);
            logisticPath.Calculate(OnPathReady);
            var pos = PathViewsRoot.anchoredPosition;
            // For example, a root 400 high and a row 50 high give y = -400/2 - 50 = -250.
            pos.y = -PathViewsRoot.sizeDelta.y / 2 - ((RectTransform)pathView.transform).sizeDelta.y;
            PathViewsRoot.anchoredPosition = pos;
            return pathView;
        }
        /// <summary>
        /// CurrentSource is not reset after a path is made, so further clicks fan out from the same
        /// source until ClearHighlights runs.
        /// </summary>
        public void SetPosition(Vector2Int position)
        {
            if (CurrentSource == null)
            {
                CurrentSource = position;
                PCPathFindingGymController.SetDataToTexture(PathsTexture, StartColor, CurrentSource.Value.x, CurrentSource.Value.y, true);
            }
            else
            {
                var path = CreatePath(CurrentSource.Value, position);
                HighlightPath(path, false, false);
            }
        }
        /// <summary>
        /// This resets the whole screen. Old texture memory is freed before the new one is made.
        /// Deactivate and ClearAllPaths remove highlights and rows, then CleanCalculatedPaths frees
        /// the logistic paths no row uses any more (now all of them). After that, the map's stored
        /// source and destination pairs are rebuilt and the last one is highlighted.
        /// </summary>
        private void CreatePathsTexture()
        {
            if (PathsTexture)
            {
                DestroyImmediate(PathsTexture);
            }
            PathsTexture = new Texture2D(GymController.MapInstance.MapData.Width, GymController.MapInstance.MapData.Height);
            MapRenderer.sharedMaterial.SetTexture("_PathsTexture", PathsTexture);
            ClearPathTexture();

            Deactivate();
            ClearAllPaths();
            CleanCalculatedPaths();
            if (GymController.MapInstance.MapData.Paths != null)
            {
                foreach (var path in GymController.MapInstance.MapData.Paths)
                {
                    CreatePath(path.Item1, path.Item2);
                }
            }

            HiglihtLastPath();
        }
        /// <summary>
        /// Writes every pixel transparent with false as the last argument, then calls Apply once
        /// for the whole texture.
        /// </summary>
        private void ClearPathTexture()
        {
            for (int x = 0; x < GymController.MapInstance.MapData.Width; x++)
            {
                for (int y = 0; y < GymController.MapInstance.MapData.Height; y++)
                {
                    PCPathFindingGymController.SetDataToTexture(PathsTexture, ClearColor, x, y, false);
                }
            }
            PathsTexture.Apply();
        }
        /// <summary>
        /// Ends any hover first so the cached highlight is restored before the row disappears. The
        /// logistic path stays in Paths until CleanCalculatedPaths runs. Destroy is deferred to the
        /// end of the frame.
        /// </summary>
        public void RemovePath(PCPathFindingGymPathView path)
        {
            NotifyHoverEnds();
            if (path == HighlightedPath)
            {
                HighlightPath(path, false);
                HighlightedPath = null;
            }
            PathsViews.Remove(path);
            Destroy(path.gameObject);
        }
        public void ClearAllPaths()
        {
            ClearHighlights();
            // Goes backwards because RemovePath takes each row out of PathsViews during the loop.
            for (var i = PathsViews.Count - 1; i >= 0; i--)
            {
                RemovePath(PathsViews[i]);
            }
        }
        /// <summary>
        /// Clears the hover cache first, so the private HighlightPath below also resets the row
        /// background. It also erases the source marker and forgets the source.
        /// </summary>
        public void ClearHighlights()
        {
            if (HoverCacheHighlightedPath)
            {
                HoverCacheHighlightedPath.Select(false);
            }
            HoverCacheHighlightedPath = null;
            HighlightPath(HighlightedPath, false);
            HighlightedPath = null;
            if (CurrentSource != null)
            {
                PCPathFindingGymController.SetDataToTexture(PathsTexture, ClearColor, CurrentSource.Value.x, CurrentSource.Value.y, true);
            }
            CurrentSource = null;
        }
        /// <summary>
        /// Only acts during a hover. It re-highlights the cached path, repaints the source marker
        /// the hover had erased, and drops the cache.
        /// </summary>
        public void NotifyHoverEnds()
        {
            if (HoverCacheHighlightedPath)
            {
                HighlightPath(HoverCacheHighlightedPath, false, false);
                if (CurrentSource != null)
                {
                    PCPathFindingGymController.SetDataToTexture(PathsTexture, StartColor, CurrentSource.Value.x, CurrentSource.Value.y, true);
                }
                HoverCacheHighlightedPath = null;
            }
        }
        /// <summary>
        /// Does nothing when the path is already highlighted, unless force is set. A hover keeps
        /// the previous highlight in the cache and hides the source marker. The old path is always
        /// unpainted before the new one is painted, so tiles they share end up in the new path's
        /// colors.
        /// </summary>
        public void HighlightPath(PCPathFindingGymPathView path, bool byHover = false, bool force = false)
        {
            if (path == HighlightedPath && !force)
            {
                return;
            }
            if (byHover)
            {
                HoverCacheHighlightedPath = HighlightedPath;
                if (CurrentSource != null)
                {
                    PCPathFindingGymController.SetDataToTexture(PathsTexture, ClearColor, CurrentSource.Value.x, CurrentSource.Value.y, true);
                }
            }
            HighlightPath(HighlightedPath, false);
            HighlightedPath = path;
            HighlightPath(HighlightedPath, true);
        }
        /// <summary>
        /// A null path is ignored. Row backgrounds change only when no hover is cached, so the
        /// clicked row stays selected while other rows are hovered.
        /// </summary>
        private void HighlightPath(PCPathFindingGymPathView path, bool value)
        {
            if (path == null)
            {
                return;
            }
            if (value)
            {
                if (!HoverCacheHighlightedPath)
                {
                    path.Select(true);
                }
                SetPathOnTexture(path, StartColor, EndColor, PathColor);
            }
            else
            {
                if (!HoverCacheHighlightedPath)
                {
                    path.Select(false);
                }
                SetPathOnTexture(path, ClearColor, ClearColor, ClearColor);
            }
            path.NotifyHiglight(value);
        }
        /// <summary>
        /// Nodes are drawn only once the path data is ready. The endpoints are drawn afterwards, so
        /// they override a node color on the same tile.
        /// </summary>
        private void SetPathOnTexture(PCPathFindingGymPathView path, Color startColor, Color endColor, Color pathColor)
        {
            if (path.LogisticPath.PathFindingData.IsReady())
            {
                foreach (var node in path.LogisticPath.PathFindingData.AStarNodes)
                {
                    PCPathFindingGymController.SetDataToTexture(PathsTexture, pathColor, (int)node.Position.x, (int)node.Position.y, true);
                }
            }
            PCPathFindingGymController.SetDataToTexture(PathsTexture, startColor, path.Source.x, path.Source.y, true);
            PCPathFindingGymController.SetDataToTexture(PathsTexture, endColor, path.Destination.x, path.Destination.y, true);
        }
        /// <summary>
        /// Once the highlighted path's data finishes calculating, a forced re-highlight erases the
        /// endpoint-only drawing and paints the full set of nodes.
        /// </summary>
        private void OnPathReady(PCPathFindingGymLogisticPath path)
        {
            if (HighlightedPath != null && HighlightedPath.LogisticPath.PathFindingData == path.PathFindingData)
            {
                HighlightPath(HighlightedPath, false, true);
            }
        }
        public void GenerateRandomPaths()
        {
            GenerateRandomPaths(100);
        }
        private void GenerateRandomPaths(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Random.Range with integer arguments excludes the maximum, so coordinates fall
                // between 0 and Width-1 or Height-1.
                var source = new Vector2Int(Random.Range(0, GymController.MapInstance.MapData.Width), Random.Range(0, GymController.MapInstance.MapData.Height));
                var dest = new Vector2Int(Random.Range(0, GymController.MapInstance.MapData.Width), Random.Range(0, GymController.MapInstance.MapData.Height));
                CreatePath(source, dest);
            }
            ClearHighlights();
            HiglihtLastPath();
        }
        /// <summary>
        /// With the source cleared beforehand, SetPosition only records the last path's source. The
        /// path is then highlighted as if its row had been clicked.
        /// </summary>
        private void HiglihtLastPath()
        {
            if (PathsViews.Count > 0)
            {
                var path = PathsViews.Last();
                SetPosition(path.Source);
                HighlightPath(path, false, false);
            }
        }
        /// <summary>
        /// Releases every logistic path; rows hear this through EventReleased and subscribe again.
        /// Paths that no row refers to are destroyed, and the set keeps only the ones still in use.
        /// </summary>
        public void CleanCalculatedPaths()
        {
            foreach (var path in Paths)
            {
                path.Release();
            }
            var usedPaths = new HashSet<PCPathFindingGymLogisticPath>(PathsViews.Select(p => p.LogisticPath).Distinct().ToList());
            var toDestroy = Paths.Except(usedPaths).ToList();
            for (int i = toDestroy.Count - 1; i >= 0; i--)
            {
                DestroyImmediate(toDestroy[i]);
            }
            Paths = usedPaths;

        }
        /// <summary>
        /// Frees the unused paths first, so only paths that rows show are calculated again.
        /// </summary>
        public void RecalculatePaths()
        {
            CleanCalculatedPaths();
            foreach (var path in Paths)
            {
                path.Calculate(OnPathReady);
            }
        }
        public void ShowHideCapsules()
        {
            AreCapsulesActive = !AreCapsulesActive;
            CapsulesRoot.gameObject.SetActive(AreCapsulesActive);
        }
        public void EnableDisableCache()
        {
            EnableCache = !EnableCache;
            CacheLabel.SetText("Paths Cache\n" + EnableCache.ToString());
        }
    }
}
