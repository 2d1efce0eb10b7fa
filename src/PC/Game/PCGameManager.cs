namespace PC
{
	using PC.Citizens;
	using PC.Citizens.Needs;
	using PC.GameEvents;
	using PC.Logistics;
	using PC.Quests;
	using PC.TerrainGrid;
	using UnityEngine;
	using Zenject;

	/// <summary>
	/// The running game's root: starts its managers when the main scene is initialized; then the game
	/// runs on the time manager's ticks.
	/// </summary>
	[CreateAssetMenu(fileName = "PCGameManager", menuName = "PC/Game/Manager")]
	public class PCGameManager : VMRoot, IGameManager
	{
		[Inject] private PCCitizenManager CitizenManager;
		[Inject] private PCCitizenNeedsDataManager NeedsDataManager;
		[Inject] private PCBuildingManager BuildingManager;
		[Inject] private PCGameEventsManager EventsManager;
		[Inject] private PCQuestManager QuestManager;
		[Inject] private PCCitizenLeadersCommentsManager LeadersCommentsManager;
		[Inject] private PCTerrainGridManager TerrainGridManager;
		[Inject] private PCResourceManager ResourceManager;
		[Inject] private PCResourceRequestsManager ResourceRequestsManager;
		[Inject] private PCConstructionsRequestsManager ConstructionsRequestsManager;
		[Inject] private PCScavengeRequestsManager ScavengeRequestsManager;
		[Inject] private PCExploreRequestsManager ExploreRequestsManager;
		[Inject] private PCEventRequestsManager EventRequestsManager;
		[Inject] private PCExecutorsManager ExecutorsManager;

		[SerializeField] private int StartingCitizens;

		/// <summary>
		/// The managers with a state are pre-initialized and parented before any manager is
		/// initialized; the map first, the needs data before the citizens, who live in the default
		/// tribe, and the requests before the executors, who are citizens.
		/// </summary>
		public void OnMainSceneInitialized()
		{
			this.PreInitializeManager(this.CitizenManager);
			this.PreInitializeManager(this.NeedsDataManager);
			this.PreInitializeManager(this.BuildingManager);
			this.PreInitializeManager(this.EventsManager);
			this.PreInitializeManager(this.QuestManager);
			this.PreInitializeManager(this.LeadersCommentsManager);
			this.PreInitializeManager(this.ResourceManager);

			this.TerrainGridManager.Initialize();
			this.BuildingManager.Initialize();
			this.NeedsDataManager.Initialize(this);
			this.ResourceManager.Initialize();
			this.CitizenManager.Initialize();
			this.CitizenManager.GetDefaultTribe().TribeCitizensManager.AddCitizens(this.StartingCitizens);
			this.ResourceRequestsManager.Initialize();
			this.ConstructionsRequestsManager.Initialize();
			this.ScavengeRequestsManager.Initialize();
			this.ExploreRequestsManager.Initialize();
			this.EventRequestsManager.Initialize();
			this.ExecutorsManager.Initialize();
			this.EventsManager.Initialize();
			this.QuestManager.Initialize();
			this.LeadersCommentsManager.Initialize();
		}

		public void OnMainSceneDestroyed()
		{
		}

		private void PreInitializeManager<TState>(PCManagerWithState<TState> manager)
			where TState : VMSerializableScriptableObject
		{
			manager.PreInitialize();
			manager.SetParent(this);
		}
	}
}
