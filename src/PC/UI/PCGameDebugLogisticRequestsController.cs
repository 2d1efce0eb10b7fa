/*
 * Builds a debug panel that lists logistic requests (assigned and unassigned), idle executors, all
 * citizens, and a second citizen list for the diseases view, and keeps these lists current. Start
 * subscribes to executor, citizen and request events first and then seeds every list from the
 * managers' current state, so the Add methods check for duplicates. Each list holds entry views
 * taken from a per-type queue pool through AddEntry. RemoveEntry deactivates and re-queues an
 * entry rather than destroying it. OnDestroy removes every subscription that Start or the Add
 * methods made.
 */
using PC.Logistics;
using PC.Citizens;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Zenject;
using PC.TerrainGrid;
using VM.ExtensionMethods;
using System.Linq.Expressions;
using System;
using UnityEngine.SceneManagement;
using TMPro;


namespace PC.UI
{
    public class PCGameDebugLogisticRequestsController : SerializedMonoBehaviour
    {
        /// <summary>
        /// Every citizen passed to AddCitizen or AddDiseasedCitizen is recorded here. The Remove
        /// methods never take it out, so OnDestroy can still reach each citizen to drop its
        /// handlers.
        /// </summary>
        private List<PCCitizen> Citizens = new List<PCCitizen>();
        /// <summary>
        /// Assigned and unassigned request lists share UnusedRequestsPool and the
        /// LogisticRequestView prefab, so a recycled entry can move from one list to the other.
        /// </summary>
        private List<PCGameDebugLogisticRequestEntryView> AssignedRequests = new List<PCGameDebugLogisticRequestEntryView>();
        private List<PCGameDebugLogisticRequestEntryView> UnassignedRequests = new List<PCGameDebugLogisticRequestEntryView>();
        private List<PCGameDebugLogisticExecutorEntryView> FreeExecutors = new List<PCGameDebugLogisticExecutorEntryView>();
        private List<PCGameDebugLogisticCitizenEntryView> AllCitizens = new List<PCGameDebugLogisticCitizenEntryView>();
        private List<PCGameDebugDiseasCitizenEntryView> DiseasedCitizens = new List<PCGameDebugDiseasCitizenEntryView>();

        /// <summary>
        /// Each queue holds deactivated entry views of one type, waiting to be reused by AddEntry.
        /// </summary>
        private Queue<PCGameDebugLogisticRequestEntryView> UnusedRequestsPool = new Queue<PCGameDebugLogisticRequestEntryView>();
        private Queue<PCGameDebugLogisticExecutorEntryView> UnusedExecutorsPool = new Queue<PCGameDebugLogisticExecutorEntryView>();
        private Queue<PCGameDebugLogisticCitizenEntryView> UnusedCitizensPool = new Queue<PCGameDebugLogisticCitizenEntryView>();
        private Queue<PCGameDebugDiseasCitizenEntryView> UnusedDiseasedCitizensPool = new Queue<PCGameDebugDiseasCitizenEntryView>();


        [SerializeField] GameObject CloseButton;
        [SerializeField] GameObject DiseasesGeneralInfoPanel;
        [SerializeField] GameObject DiseasesPanel;
        [SerializeField] Toggle SortByHealthToggle;
        [SerializeField] Toggle SortByRequestToggle;
        [SerializeField] GameObject AssignedRequestsPanel;
        [SerializeField] GameObject UnassignedRequestsPanel;
        [SerializeField] GameObject FreeExecutorsPanel;
        [SerializeField] GameObject AllCitizensPanel;
        [SerializeField] Transform AssignedRequestsRoot;
        [SerializeField] Transform UnassignedRequestsRoot;
        [SerializeField] Transform FreeExecutorsRoot;
        [SerializeField] Transform AllCitizensRoot;
        [SerializeField] Transform DiseasdCitizensRoot;
        [SerializeField] PCGameDebugLogisticRequestEntryView LogisticRequestView;
        [SerializeField] PCGameDebugLogisticExecutorEntryView FreeExecutorView;
        [SerializeField] PCGameDebugLogisticCitizenEntryView CitizenView;
        [SerializeField] PCGameDebugDiseasCitizenEntryView DiseasCitizenView;

        /// <summary>
        /// Start reads this static value only once, so panel visibility is fixed for the lifetime
        /// of this instance.
        /// </summary>
        public static CitizensDebugUIMode Mode = CitizensDebugUIMode.Logistic;

        [Inject] PCExecutorsManager ExecutorsManager;
        [Inject] IResourceRequestManager ResourceRequestManager;
        [Inject] PCConstructionsRequestsManager ConstructionsRequestManager;
        [Inject] PCScavengeRequestsManager ScavengersRequestManager;
        [Inject] PCExploreRequestsManager ExploreRequestManager;
        [Inject] PCEventRequestsManager EventRequestManager;
        [Inject] PCCitizenManager CitizenManager;

        #region Setup
        private void Start()
        {
            // EventExecutorDisposed gets two handlers below. OnExecutorDisposed clears an assigned
            // entry, and RemoveFreeExecutor clears an idle one.
            ExecutorsManager.EventExecutorRequestStarted += AddAssignedRequest;
            ExecutorsManager.EventExecutorRequestCanceled += RemoveRequest;
            ExecutorsManager.EventExecutorRequestCompleted += RemoveRequest;
            ExecutorsManager.EventExecutorDisposed += OnExecutorDisposed;
            ExecutorsManager.EventExecutorAdded += AddFreeExecutor;
            ExecutorsManager.EventExecutorDisposed += RemoveFreeExecutor;

            CitizenManager.GetState().EventNonSerializedCitizenCreated += AddCitizen;
            CitizenManager.GetState().EventNonSerializedCitizenCreated += AddDiseasedCitizen;
            CitizenManager.GetState().EventSickCitizenChanged += SortDiseasedCitizens;

            PCLogisticRequest.EventRequestCreated += AddUnassignedRequest;

            // Each executor is sorted by its current state: one running a request gets an assigned
            // entry, and any other executor is listed as free.
            foreach (var executor in ExecutorsManager.Executors)
            {
                if (executor.IsExecutingRequest())
                {
                    AddAssignedRequest(executor);
                }
                else
                {
                    AddFreeExecutor(executor);
                }
            }
            // Union drops requests returned by more than one manager. The Where keeps only
            // requests with no executor, which AddUnassignedRequest checks again anyway.
            foreach (var unassignedRequest in ScavengersRequestManager.GetAllRequests()
                .Union(ConstructionsRequestManager.GetAllRequests())
                .Union(ResourceRequestManager.GetAllRequests())
                .Union(ExploreRequestManager.GetAllRequests())
                .Union(EventRequestManager.GetAllRequests())
                .Where(r => r.Executor == null))
            {
                AddUnassignedRequest(unassignedRequest);
            }

            // Each citizen goes into both citizen lists. The Mode chosen below only decides which
            // of the two panels is shown.
            foreach (var citizen in CitizenManager.GetAllCitizens())
            {
                AddCitizen(citizen);
                AddDiseasedCitizen(citizen);
            }

            DiseasesGeneralInfoPanel.SetActive(Mode == CitizensDebugUIMode.Diseases);

            AssignedRequestsPanel.SetActive(Mode == CitizensDebugUIMode.Logistic);
            UnassignedRequestsPanel.SetActive(Mode == CitizensDebugUIMode.Logistic);
            FreeExecutorsPanel.SetActive(Mode == CitizensDebugUIMode.Logistic);
            AllCitizensPanel.SetActive(Mode == CitizensDebugUIMode.Logistic);

            DiseasesPanel.SetActive(Mode == CitizensDebugUIMode.Diseases);
            // In diseases mode, the close button moves to the right edge of the info panel: its x
            // becomes the panel's x plus half the rect width. For example, 400 + 300 / 2 = 550,
            // and y and z are left unchanged.
            if (Mode == CitizensDebugUIMode.Diseases)
            {
                var setXButtonPos = CloseButton.transform.position;
                setXButtonPos.x = DiseasesGeneralInfoPanel.transform.position.x + ((RectTransform)DiseasesGeneralInfoPanel.transform).rect.width / 2.0f;
                CloseButton.transform.position = setXButtonPos;
            }


            // Both listeners ignore the new toggle value, because each sort method reads isOn
            // itself.
            SortByHealthToggle.onValueChanged.AddListener((a) => { SortDiseasedCitizens(); });
            SortByRequestToggle.onValueChanged.AddListener((a) => { SortLogisticCitizens(); });
        }
        #endregion

        #region UnassignedRequests
        private void AddUnassignedRequest(PCLogisticRequest request)
        {
            // Requests that already have an executor are skipped. They appear through
            // AddAssignedRequest when their executor starts them.
            if (request.Executor != null)
            {
                return;
            }
            if (UnassignedRequests.FindIndex(e => e.Request == request) >= 0)
            {
                return;
            }

            // Removing the handler before adding it leaves exactly one subscription, even if the
            // same request is offered twice.
            request.EventRequestDisposed -= RemoveUnassignedRequest;
            request.EventRequestDisposed += RemoveUnassignedRequest;
            AddEntry(UnassignedRequests, UnusedRequestsPool, UnassignedRequestsRoot, LogisticRequestView).
                SetRequest(request);
        }
        private void RemoveUnassignedRequest(PCLogisticRequest request)
        {
            // This method is also called from AddAssignedRequest for requests that were never
            // listed. FindIndex then returns -1, and RemoveEntry does nothing.
            request.EventRequestDisposed -= RemoveUnassignedRequest;
            RemoveEntry(UnassignedRequests.FindIndex(e => e.Request == request),
                UnassignedRequests, UnusedRequestsPool);
        }
        #endregion
        #region Executors
        #region AssignedRequests
        /// <summary>
        /// Starting a request moves the executor out of the free list and the request from
        /// unassigned to assigned. This method makes no duplicate check of its own.
        /// </summary>
        private void AddAssignedRequest(PCLogisticRequestExecutor executor)
        {
            RemoveFreeExecutor(executor);

            var request = executor.RequestExecuteCommand.GetRequest();
            RemoveUnassignedRequest(request);
            AddEntry(AssignedRequests, UnusedRequestsPool, AssignedRequestsRoot, LogisticRequestView).
                SetRequest(request);
        }
        /// <summary>
        /// This only acts when an assigned entry's request points at the disposed executor. An idle
        /// executor is handled by RemoveFreeExecutor, the other handler on the same event.
        /// </summary>
        private void OnExecutorDisposed(PCLogisticRequestExecutor executor)
        {
            if (AssignedRequests.FindIndex(e => e.Request != null && e.Request.Executor == executor) >= 0)
            {
                RemoveRequest(executor);
            }
        }
        private void RemoveRequest(PCLogisticRequestExecutor executor)
        {
            // The executor returns to the free list only while ExecutorBase is non-null.
            // AddFreeExecutor skips it anyway if it is still running a request.
            if (executor.ExecutorBase != null)
            {
                AddFreeExecutor(executor);
            }
            // The entry is found through the request's current Executor. If that link is already
            // cleared when the event fires, FindIndex gives -1 and nothing is removed.
            RemoveEntry(AssignedRequests.FindIndex(
                e => e.Request != null && e.Request.Executor == executor),
                AssignedRequests, UnusedRequestsPool);
        }
        #endregion

        #region FreeExecutors
        private void AddFreeExecutor(PCLogisticRequestExecutor executor)
        {
            // Duplicate and busy executors are both rejected. Start and the EventExecutorAdded
            // handler can therefore offer the same executor safely.
            if (FreeExecutors.FindIndex(e => e.Executor == executor) >= 0)
            {
                return;
            }
            if (executor.IsExecutingRequest())
            {
                return;
            }

            var entry = AddEntry(FreeExecutors, UnusedExecutorsPool, FreeExecutorsRoot, FreeExecutorView);
            entry.SetExecutor(executor);
        }
        private void RemoveFreeExecutor(PCLogisticRequestExecutor executor)
        {
            RemoveEntry(FreeExecutors.FindIndex(e => e.Executor == executor),
                FreeExecutors, UnusedExecutorsPool);
        }
        #endregion
        #endregion
        #region Citizens
        /// <summary>
        /// Records the citizen for cleanup and adds one entry per citizen. It then subscribes to
        /// death and to the need-manager changes that can alter the logistic sort, and re-sorts so
        /// the new entry lands in order.
        /// </summary>
        private void AddCitizen(PCCitizen citizen)
        {
            if (!Citizens.Contains(citizen))
            {
                Citizens.Add(citizen);
            }
            if (AllCitizens.FindIndex(e => e.Citizen == citizen) >= 0)
            {
                return;
            }
            AddEntry(AllCitizens, UnusedCitizensPool, AllCitizensRoot, CitizenView).
                SetCitizen(citizen);

            // Each handler is removed before it is added, so a citizen offered twice still has a
            // single subscription.
            citizen.EventDeath -= RemoveCitizen;
            citizen.EventDeath += RemoveCitizen;
            citizen.NeedManager.EventNonSerializedActivityExecutionStatusChanged -= SortLogisticCitizens;
            citizen.NeedManager.EventNonSerializedActivityExecutionStatusChanged += SortLogisticCitizens;
            citizen.NeedManager.EventNonSerializedLockChanged -= SortLogisticCitizens;
            citizen.NeedManager.EventNonSerializedLockChanged += SortLogisticCitizens;

            SortLogisticCitizens();
        }
        private void RemoveCitizen(PCCitizen citizen)
        {
            // The citizen stays in Citizens after this. OnDestroy later removes these handlers a
            // second time, which has no effect once they are gone.
            citizen.EventDeath -= RemoveCitizen;
            citizen.NeedManager.EventNonSerializedActivityExecutionStatusChanged -= SortLogisticCitizens;
            citizen.NeedManager.EventNonSerializedLockChanged -= SortLogisticCitizens;


            RemoveEntry(AllCitizens.FindIndex(e => e.Citizen == citizen),
                AllCitizens, UnusedCitizensPool);

            SortLogisticCitizens();
        }

        /// <summary>
        /// Every citizen passed in gets an entry here, whatever its health. Sorting is the only
        /// thing driven by health.
        /// </summary>
        private void AddDiseasedCitizen(PCCitizen citizen)
        {
            if (!Citizens.Contains(citizen))
            {
                Citizens.Add(citizen);
            }
            if (DiseasedCitizens.FindIndex(e => e.Citizen == citizen) >= 0)
            {
                return;
            }
            AddEntry(DiseasedCitizens, UnusedDiseasedCitizensPool, DiseasdCitizensRoot, DiseasCitizenView).
                SetCitizen(citizen);
            // This death handler is separate from RemoveCitizen's, so each list removes its own
            // entry when a citizen dies.
            citizen.EventDeath -= RemoveDiseasedCitizen;
            citizen.EventDeath += RemoveDiseasedCitizen;

            SortDiseasedCitizens();
        }
        private void RemoveDiseasedCitizen(PCCitizen citizen)
        {
            citizen.EventDeath -= RemoveDiseasedCitizen;
            RemoveEntry(DiseasedCitizens.FindIndex(e => e.Citizen == citizen),
                DiseasedCitizens, UnusedDiseasedCitizensPool);

            SortDiseasedCitizens();
        }
        #endregion

        #region HelpingMethods



        /// <summary>
        /// A pooled entry is reused and reparented under root when one exists; otherwise the prefab
        /// is instantiated under root. The entry is activated and appended to the list. The caller
        /// must then call SetRequest, SetExecutor or SetCitizen to fill it.
        /// </summary>
        private T AddEntry<T>(List<T> entries, Queue<T> unusedPool, Transform root, T assetPrefab)
            where T : MonoBehaviour
        {
            T entry;
            if (unusedPool.Count == 0)
            {
                entry = Instantiate(assetPrefab, root);
            }
            else
            {
                entry = unusedPool.Dequeue();
                entry.gameObject.SetParent(root);
            }
            entry.gameObject.SetActive(true);
            entries.Add(entry);
            return entry;
        }
        /// <summary>
        /// Callers pass the FindIndex result directly, so -1 (not found) is ignored. A found entry
        /// is moved to the end of its parent and hidden, then queued for reuse.
        /// </summary>
        private void RemoveEntry<T>(int id, List<T> entries, Queue<T> unusedPool)
            where T : MonoBehaviour
        {
            if (id < 0)
            {
                return;
            }

            var entry = entries[id];

            entry.gameObject.transform.SetAsLastSibling();
            entry.gameObject.SetActive(false);
            unusedPool.Enqueue(entry);
            entries.RemoveAt(id);
        }
        /// <summary>
        /// With the health toggle on, entries run from highest health value down: values 80, 30 and
        /// 55 give 80, 55, 30. An entry without a citizen gets int.MaxValue and comes first. With
        /// the toggle off, entries run by ascending ID, and an entry without a citizen gets -1,
        /// which also puts it first.
        /// </summary>
        void SortDiseasedCitizens()
        {
            PCGameDebugDiseasCitizenEntryView[] entries =
                SortByHealthToggle.isOn ?
                DiseasedCitizens.OrderByDescending(entry => entry.Citizen == null ? int.MaxValue : entry.Citizen.NeedManager.GetHealthNeed().Value).ToArray() :
                DiseasedCitizens.OrderBy(entry => entry.Citizen == null ? -1 : entry.Citizen.ID).ToArray();

            // Setting indices 0 to n-1 on the n listed entries puts them, in sorted order, ahead
            // of the hidden pooled entries under the same parent.
            for (int i = 0; i < entries.Length; i++)
            {
                entries[i].transform.SetSiblingIndex(i);
            }
        }

        /// <summary>
        /// With the request toggle on, entries run by descending CalculatePriority, whose out value
        /// is unused here. An entry without a citizen gets -1 and sorts last. With the toggle off,
        /// entries run by ascending ID, and an entry without a citizen sorts first.
        /// </summary>
        void SortLogisticCitizens()
        {
            PCGameDebugLogisticCitizenEntryView[] entries =
                SortByRequestToggle.isOn ?
                AllCitizens.OrderByDescending(entry => entry.Citizen == null ? -1 : PCGameDebugLogisticCitizenEntryView.CalculatePriority(entry.Citizen, out var c)).ToArray() :
                AllCitizens.OrderBy(entry => entry.Citizen == null ? -1 : entry.Citizen.ID).ToArray();

            for (int i = 0; i < entries.Length; i++)
            {
                entries[i].transform.SetSiblingIndex(i);
            }
        }

        public void ClosePanel()
        {
            // Closes the panel by starting an asynchronous unload of the scene with this name.
            SceneManager.UnloadSceneAsync("PCDebugLogisticRequestsUI");
        }


        /// <summary>
        /// Mirrors the subscriptions made in Start, including both handlers on
        /// EventExecutorDisposed.
        /// </summary>
        private void OnDestroy()
        {
            ExecutorsManager.EventExecutorRequestStarted -= AddAssignedRequest;
            ExecutorsManager.EventExecutorRequestCanceled -= RemoveRequest;
            ExecutorsManager.EventExecutorRequestCompleted -= RemoveRequest;
            ExecutorsManager.EventExecutorDisposed -= OnExecutorDisposed;
            ExecutorsManager.EventExecutorAdded -= AddFreeExecutor;
            ExecutorsManager.EventExecutorDisposed -= RemoveFreeExecutor;


            CitizenManager.GetState().EventNonSerializedCitizenCreated -= AddCitizen;
            CitizenManager.GetState().EventNonSerializedCitizenCreated -= AddDiseasedCitizen;
            CitizenManager.GetState().EventSickCitizenChanged -= SortDiseasedCitizens;


            PCLogisticRequest.EventRequestCreated -= AddUnassignedRequest;

            // Per-request disposal handlers exist only for requests still listed as unassigned.
            // The truth test on Request skips entries that have none.
            foreach (var entry in UnassignedRequests)
            {
                if (entry.Request)
                {
                    entry.Request.EventRequestDisposed -= RemoveUnassignedRequest;
                }
            }

            // Citizens covers citizens from both lists, including those whose handlers were
            // already dropped on death. Removing a handler that is not subscribed has no effect in
            // C#.
            foreach (var citizen in Citizens)
            {
                citizen.EventDeath -= RemoveCitizen;
                citizen.EventDeath -= RemoveDiseasedCitizen;
                citizen.NeedManager.EventNonSerializedActivityExecutionStatusChanged -= SortLogisticCitizens;
                citizen.NeedManager.EventNonSerializedLockChanged -= SortLogisticCitizens;
            }
            Citizens.Clear();
        }


        /// <summary>
        /// These static focus helpers can be called without a reference to this controller. A null
        /// executor is ignored; otherwise the camera focuses on the executor's citizen.
        /// </summary>
        public static void FocusExecutor(PCLogisticRequestExecutor executor)
        {
            if (executor == null)
            {
                return;
            }
            FocusCitizen(executor.Citizen);
        }
        public static void FocusCitizen(PCCitizen citizen)
        {
            PCTerrainGridController.Instance.RequestFocusOnCitizen(citizen);
        }
        /// <summary>
        /// A tile with a structure focuses on that structure. A tile without one focuses on the
        /// exploration point only when the request is an explore request; any other empty tile is
        /// ignored.
        /// </summary>
        public static void FocusTile(PCTerrainGridTile tile, PCLogisticRequest request = null)
        {
            if (!tile.TryGetStructure(out var structureInstance))
            {
                if (request is PCLogisticRequestExplore requestExplore)
                {
                    PCTerrainGridController.Instance.RequestFocusOnExplorationPoint
                        (requestExplore.GetProvider().LogisticPoint as PCLogisticExplorationPoint);
                }
                return;
            }
            PCTerrainGridController.Instance.RequestFocusOnStructureInstance(structureInstance,
                    focusOnSelection: true,
                    focusUI: false,
                    focusBoard: true);
        }
        /// <summary>
        /// Writes the structure description on its own line, followed by the tile's logistic
        /// position. The description is the building's data ID, "Deconstruction" or "Construction".
        /// When the text stays empty, no newline is added and only the position is shown.
        /// </summary>
        public static void SetCoordText(PCTerrainGridTile tile, TMP_Text label)
        {
            string buildingName = "";

            if (tile.TryGetStructure(out PCStructureInstance structure))
            {
                if (structure.GetStructureContent() is PCBuildingInstance building)
                {
                    buildingName = building.Building.Asset.Data.ID;
                }
                else if (structure.GetStructureContent() is PCDeconstructionCommand)
                {
                    buildingName = $"Deconstruction";
                }
                else if (structure.GetStructureContent() is PCConstructionCommand)
                {
                    buildingName = $"Construction";
                }
            }
            if (!buildingName.IsNullOrEmpty())
            {
                buildingName += '\n';
            }

            label.SetText(
                buildingName + tile.GetLogisticPosition().ToString()
            );
        }
        #endregion

        /// <summary>
        /// The values start at 1, so the default value 0 of this enum matches neither mode.
        /// </summary>
        public enum CitizensDebugUIMode
        {
            Logistic = 1,
            Diseases = 2,
        }
    }
}
