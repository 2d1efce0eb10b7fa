/*
 * Stands in for the game manager in a gym scene that exercises citizen needs on a single citizen.
 * When the main scene is initialized, StartGym pre-initializes and parents the injected managers,
 * initializes them, kills as many citizens as the manager counts, adds one to the default tribe,
 * keeps index 0 of that tribe in Citizen and then raises the gym-ready event. Most IGameManager
 * members return fixed values, do nothing or throw NotImplementedException, and started-listeners
 * attach to the gym-ready event. Two nested stubs give inert time and accommodation services for
 * the installer to bind.
 */
namespace PC.Citizens.Needs
{
	using System;
	using System.Collections.Generic;
	using PC.Citizens;
	using PC.GameEvents;
	using PC.LevelGenerator;
	using PC.Logistics;
	using PC.Statistics;
	using UnityEngine;
	using VM;
	using Zenject;
	using static PCDataDefaultsTuple;

	[JsonIgnoreSerialization]
	[CreateAssetMenu(fileName = "PCCitizenNeedsGymManager", menuName = "PC/Tests/Gyms/CitizenNeeds/Manager")]
	public class PCCitizenNeedsGymManager : VMRoot, IGameManager
	{
		[Inject] private PCDefaults Defaults;
		[Inject] private PCCitizenManager CitizenManager;
		[Inject] private PCFormulaManager FormulaManager;
		[Inject] private PCResourceManager ResourceManager;
		[Inject] private PCBuildingManager BuildingManager;
		[Inject] private PCCitizenNeedsDataManager NeedsDataManager;

		/// <summary>
		/// The gym's single citizen. It is null until StartGym runs.
		/// </summary>
		public PCCitizen Citizen;
		
		#region IGameManager
		[field: SerializeField] public event Action EventGameLoaded;
		[field: SerializeField] public event Action EventGameReadyToPlay;
		/// <summary>
		/// Backs both IsGameStarted and IsGameInitialized. It is set true at the end of StartGym
		/// and false on scene destruction or application quit.
		/// </summary>
		[SerializeField] private bool GymStarted;
		/// <summary>
		/// Private, but reachable through AddOnGameStartedListener. It is raised once per StartGym,
		/// and a listener added afterwards is not called for a start that has already happened.
		/// </summary>
		[field: SerializeField] private event Action OnGymReady;
		public event Action EventBeforeGameSaved;
		public event Action EventAfterGameSaved;
		public event Action EventAfterGameSaveCompleted;
		public event Action EventGameOver;
		public event Action EventStoryComplete;
		public event Action EventGameStarting;

		public void OnMainSceneDestroyed()
		{
			this.GymStarted = false;
		}

		public void OnApplicationQuit()
		{
			this.GymStarted = false;
		}

		public void OnMainSceneInitialized()
		{
			this.StartGym();
		}

		/// <summary>
		/// Every manager is pre-initialized and parented before any Initialize call.
		/// NeedsDataManager receives this manager, and the citizen manager is initialized last,
		/// just before citizens are removed and added.
		/// </summary>
		private void StartGym()
		{
			this.PreInitializeManager<PCCitizenManagerState>(this.CitizenManager);
			this.PreInitializeManager<PCFormulaState>(this.FormulaManager);
			this.PreInitializeManager<PCResourceManagerState>(this.ResourceManager);
			this.PreInitializeManager<PCBuildingManagerState>(this.BuildingManager);
			this.PreInitializeManager<PCCitizenNeedsDataManagerState>(this.NeedsDataManager);

			this.ResourceManager.Initialize();
			this.BuildingManager.Initialize();
			this.NeedsDataManager.Initialize(this);
			this.CitizenManager.Initialize();

			this.CitizenManager.KillCitizens(this.CitizenManager.GetTotalCitizenCount());
			this.CitizenManager.GetDefaultTribe().TribeCitizensManager.AddCitizens(1);
			// Reads index 0 of the default tribe after the add, so the stored citizen depends on
			// the tribe list's order at that point.
			this.Citizen = this.CitizenManager.GetDefaultTribe().Citizens[0];
			this.Citizen.SetParent(this);

			// The flag is set before the event fires, so listeners already see IsGameStarted
			// return true.
			this.GymStarted = true;
			this.OnGymReady?.Invoke();
		}

		/// <summary>
		/// Only managers whose runtime state derives from VMSerializableScriptableObject can be
		/// passed here.
		/// </summary>
		private void PreInitializeManager<TRuntimeState>(PCManagerWithState<TRuntimeState> manager)
			where TRuntimeState : VMSerializableScriptableObject
		{
			manager.PreInitialize();
			manager.SetParent(this);
		}

		public void AddOnGameInitializedListener(Action listener) { /* no use case*/ }
		public void RemoveOnGameInitializedListener(Action listener) { /* no use case*/ }
		public void AddOnGameLateInitializedListener(Action listener) { /* no use case*/ }
		public void RemoveOnGameLateInitializedListener(Action listener) { /* no use case*/ }
		public void AddOnGameStartedListener(Action listener) { this.OnGymReady += listener; }
		public void RemoveOnGameStartedListener(Action listener) { this.OnGymReady -= listener; }
		public void RemoveOnGameReadyToPlayListenerIfWasInvoked(Action listener) { /* no use case*/ }
		
		/// <summary>
		/// Initialized and started are the same state in the gym.
		/// </summary>
		public bool IsGameInitialized() => this.IsGameStarted();

		public bool IsGameStarted() => this.GymStarted;
		public bool IsGameLoadingFromSave() => false;
		/// <summary>
		/// Always reports a game that is not level-generated, with a null ruleset and seed 0.
		/// </summary>
		public bool IsGameByLevelGenerator(out PCMapRulesetAsset mapRulesetAsset, out int seed)
		{
			mapRulesetAsset = null;
			seed = 0;
			return false;
		}
		public bool IsGameDisposing() => false;
		public bool HasActiveLoadingScreen() => throw new NotImplementedException();
		public bool IsGameReadyToPlay() => throw new NotImplementedException();
		public void SetTerrainScene(string terrainScene) => throw new NotImplementedException();
		
		/// <summary>
		/// These accessors return null, and ElectricityGridsManager is a get-only property that is
		/// never assigned here, so callers get null from all of them.
		/// </summary>
		public PCGameEventsFlagsController FlagsController() => null;
		public PCCitizenInfluenceManager InfluenceManager() => null;
		public PCStatisticsManager StatisticsManager() => null;
		public PCCitizenManager GetCitizenManager() => null;
		public PCElectricityGridsManager ElectricityGridsManager { get; }

		public void StartBlockSaveByElement(object element) => throw new NotImplementedException();
		public void StopBlockSaveByElement(object element) => throw new NotImplementedException();
		public void GameLateInitialize() { /* no use case*/ }

		public void Save(string saveName, bool isAutoSave = false, bool isQuickSave = false) { /* no use case*/ }
		public bool IsSaveExist(string SaveName) { return false; /* no use case*/ }
		public void Load(string saveName) { /* no use case*/ }
		public bool IsSaving() => false; // no use case
		public bool CanSave(bool withLog = false) => false; //no use case
		public bool CanLoad() => false; //no use case
		/// <summary>
		/// Raises the event only if it has subscribers; otherwise the call does nothing.
		/// </summary>
		public void InvokeGameOver() => this.EventGameOver?.Invoke();
		public void InvokeStoryComplete() => this.EventStoryComplete?.Invoke();
		public void ExitGame(bool gameNotLoaded = false) { /* no use case*/ }
		public void LoadMainMenu() { /* no use case*/ }
		public string GetQuickSaveID => "QuickSave";
		public void HandleLoadingError() => throw new NotImplementedException();
		public List<IModableManager> GetModableManagers() => new List<IModableManager>();

		public PCDailyLogsManager DailyLogsManager()
		{
			throw new NotImplementedException();
		}

		public int GetSeed() => 0;

		#endregion
		
		/// <summary>
		/// Reports tick, day and milestone values of zero, and ShouldTriggerAtCurrentTick always
		/// returns false. Register and unregister only log, and no client list is kept, so
		/// registered clients are never called. The milestone events are never raised inside this
		/// class.
		/// </summary>
		public class TimeManagerStub : VMScriptableObject, ITimeManager
		{
			[field: SerializeField] public event Action<int> StateTimeMilestoneProgressUpdated;
			public void AddStateTimeMilestoneProgressUpdatedListener(Action<int> listener) => this.StateTimeMilestoneProgressUpdated += listener;
			public void RemoveStateTimeMilestoneProgressUpdatedListener(Action<int> listener) => this.StateTimeMilestoneProgressUpdated -= listener;
			[field: SerializeField] public event Action<int> StateTimeMilestoneUpdated;
			public void AddStateTimeMilestoneUpdatedListener(Action<int> listener) => this.StateTimeMilestoneUpdated += listener;
			public void RemoveStateTimeMilestoneUpdatedListener(Action<int> listener) => this.StateTimeMilestoneUpdated -= listener;
			public int CurrentTick => 0;
			public int GameCurrentTick => 0;
			public float TickDeltaTime => 0;
			public VMScriptableObject GetStateSO() => this;
			public void RegisterClient(ITimeClient client, int frequency) { Debug.Log($"{nameof(PCCitizenNeedsGymManager)}.{nameof(TimeManagerStub)}.{nameof(RegisterClient)}[{client}]"); }
			public void UnregisterClient(ITimeClient client) { Debug.Log($"{nameof(PCCitizenNeedsGymManager)}.{nameof(TimeManagerStub)}.{nameof(UnregisterClient)}[{client}]"); }
			public int GetCurrentMilestone() => 0;
			public int GetCurrentDay() => 0;
			public bool ShouldTriggerAtCurrentTick(int offsetCheckTime, int standardCheckTime) => false;
		}
		
		/// <summary>
		/// Registration calls do nothing, searches return null or new empty lists, and the shelter
		/// and shack sets are never assigned. ContainsAnyWarehouse is always true, while both shack
		/// accommodation methods throw NotImplementedException.
		/// </summary>
		public class BuildingAccommodationDistributorStub : VMScriptableObject, IBuildingAccommodationDistributor
		{
			public HashSet<PCBuildingFunctionModuleCitizensHolder> GetRegisteredShelters { get; }
			public HashSet<PCBuildingFunctionModuleCitizensHolder> GetRegisteredShacks { get; }
			public PCBuildingAccommodationResettlementManager ResettlementManager => null;
			public void Initialize(VMScriptableObject parent) { }
			public void Initialize(PCClusterCitizenManager clusterCitizenManager) { }
			public void RegisterCitizenHolder(PCBuildingFunctionModuleCitizensHolder citizenHolder) { }
			public void UnregisterCitizenHolder(PCBuildingFunctionModuleCitizensHolder citizenHolder) { }
			public void RegisterWarehouse(PCBuildingFunctionResourceWarehouse warehouse) { }
			public void UnregisterWarehouse(PCBuildingFunctionResourceWarehouse warehouse) { }
			public List<PCCitizenTribe> GetTribesThatCanBeAllocated() => new List<PCCitizenTribe>();
			public PCBuildingFunctionModuleCitizensHolder FindBestShelterWithFreeSlot(PCCitizenTribe tribe) => null;
			public PCBuildingFunctionModuleCitizensHolder FindBestShelter(PCCitizenTribe tribe) => null;
			public PCBuildingFunctionModuleCitizensHolder GetAvailableShack(PCCitizenTribe tribe, PCCitizen citizen, List<PCBuildingInstance> buildingsNearby = null) => null;
			public List<PCBuildingFunctionModuleCitizensHolder> GetTheWorstLocatedShacks(IReadOnlyCollection<PCCitizenTribe> tribesFilter) => new List<PCBuildingFunctionModuleCitizensHolder>();
			public void TryToAccommodateCitizenInShack(PCCitizen citizen, List<PCBuildingInstance> buildingsNearby = null) { throw new NotImplementedException(); }
			public void TryToAccommodateCitizensInShack(List<PCCitizen> citizens) { throw new NotImplementedException(); }
			public bool ContainsAnyWarehouse => true;
		}
	}
}
