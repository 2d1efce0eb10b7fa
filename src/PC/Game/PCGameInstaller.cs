/*
 * Gathers the game's manager assets and scene components into the dependency container so that
 * their [Inject] fields resolve. Managers are queued as instances, and condition assets are only
 * injected. The generic factory and the needs' choose-activity command are bound to creation
 * methods, and the terrain grid and path finding are taken from the scene. Last, the game manager
 * is handed on as the root.
 */
namespace PC
{
	using System.Collections.Generic;
	using PC.Citizens;
	using PC.Citizens.Needs;
	using PC.Conditions;
	using PC.GameEvents;
	using PC.Logistics;
	using PC.PCInput;
	using PC.Quests;
	using PC.TerrainGrid;
	using UnityEngine;

	/// <summary>
	/// The running game's installer: queues its managers, binds what they make their objects with,
	/// and hands its root on.
	/// </summary>
	[CreateAssetMenu(fileName = "PCGameInstaller", menuName = "PC/Game/Installer")]
	public class PCGameInstaller : VMObservableScriptableObjectInstaller
	{
		[SerializeField] private PCGameManager GameManager;
		[SerializeField] private PCDefaults Defaults;
		[SerializeField] private PCTimeManager TimeManager;
		[SerializeField] private PCInputManager InputManager;
		[SerializeField] private PCConditionManager ConditionManager;
		/// <summary>
		/// Conditions get no binding; listing one here is what fills its injected citizen manager,
		/// which a Citizens condition needs to count citizens.
		/// </summary>
		[SerializeField] private List<PCCondition> Conditions = new List<PCCondition>();
		[SerializeField] private PCCitizenManager CitizenManager;
		[SerializeField] private PCCitizenNeedsDataManager NeedsDataManager;
		[SerializeField] private PCBuildingManager BuildingManager;
		[SerializeField] private PCGameEventsManager EventsManager;
		[SerializeField] private PCQuestManager QuestManager;
		[SerializeField] private PCCitizenLeadersCommentsManager LeadersCommentsManager;
		[SerializeField] private PCTerrainGridManager TerrainGridManager;
		[SerializeField] private PCResourceManager ResourceManager;
		[SerializeField] private PCResourceRequestsManager ResourceRequestsManager;
		[SerializeField] private PCConstructionsRequestsManager ConstructionsRequestsManager;
		[SerializeField] private PCScavengeRequestsManager ScavengeRequestsManager;
		[SerializeField] private PCExploreRequestsManager ExploreRequestsManager;
		[SerializeField] private PCEventRequestsManager EventRequestsManager;
		[SerializeField] private PCExecutorsManager ExecutorsManager;

		public override void InstallBindings()
		{
			// Managers
			this.QueueInstance<PCGameManager, IGameManager>(this.GameManager);
			// PCTimeManager injects PCDefaults for the length of its tick.
			this.QueueInstance<PCDefaults>(this.Defaults);
			// The comments manager injects ITimeManager and the game controller injects
			// PCTimeManager, and both need this asset.
			this.QueueInstance<PCTimeManager, ITimeManager>(this.TimeManager);
			this.QueueInstance<PCInputManager, IInputManager>(this.InputManager);
			// Leader comment instances inject the condition manager to check their conditions.
			this.QueueInstance<PCConditionManager>(this.ConditionManager);
			// Citizens, disease managers and conditions inject the citizen manager.
			this.QueueInstance<PCCitizenManager>(this.CitizenManager);
			this.QueueInstance<PCCitizenNeedsDataManager>(this.NeedsDataManager);
			this.QueueInstance<PCBuildingManager>(this.BuildingManager);
			this.QueueInstance<PCGameEventsManager>(this.EventsManager);
			this.QueueInstance<PCQuestManager>(this.QuestManager);
			this.QueueInstance<PCCitizenLeadersCommentsManager>(this.LeadersCommentsManager);
			this.QueueInstance<PCTerrainGridManager>(this.TerrainGridManager);
			this.QueueInstance<PCResourceManager>(this.ResourceManager);
			this.QueueInstance<PCResourceRequestsManager, IResourceRequestManager>(this.ResourceRequestsManager);
			this.QueueInstance<PCConstructionsRequestsManager>(this.ConstructionsRequestsManager);
			this.QueueInstance<PCScavengeRequestsManager>(this.ScavengeRequestsManager);
			this.QueueInstance<PCExploreRequestsManager>(this.ExploreRequestsManager);
			this.QueueInstance<PCEventRequestsManager>(this.EventRequestsManager);
			this.QueueInstance<PCExecutorsManager>(this.ExecutorsManager);
			// QueueForInject fills the object's [Inject] fields when the container initializes,
			// without binding the object for others to inject.
			foreach (var condition in this.Conditions)
				this.Container.QueueForInject(condition);

			// Factories
			this.Container.BindFactory<System.Type, bool, System.Type, object,
				VMSerializableScriptableObject, VMSerializableScriptableObject.VMGenericFactory>()
					.FromMethod(this.CreateScriptableObject<VMSerializableScriptableObject>);

			// Citizens: each citizen's needs choose with a command of their own.
			this.Container.Bind<PCCitizenNeedsChooseActivityCommand>()
				.To<PCCitizenNeedsGameChooseActivityCommand>()
				.FromMethod(this.CreateScriptableObject<PCCitizenNeedsGameChooseActivityCommand>)
				.AsTransient();

			// The terrain grid of the game's scene and its path finding
			this.Container.Bind<PCTerrainGridController>().FromComponentInHierarchy().AsSingle();
			// FromComponentInHierarchy takes the component from the scene's hierarchy, and
			// AsSingle shares that one instance.
			this.Container.Bind<PCPathFinding>().FromComponentInHierarchy().AsSingle();

			// The call is null-conditional, so when no root callback is set the game manager is
			// not handed on.
			this.VMSetRoot?.Invoke(this.GameManager);
		}
	}
}
