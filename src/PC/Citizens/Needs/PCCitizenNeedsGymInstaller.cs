/*
 * Binds the needs gym's managers, stubs and factories into the Zenject container from assets
 * assigned in the inspector, then passes the gym manager to VMSetRoot. The time manager and
 * accommodation distributor interfaces resolve to inert stubs nested in PCCitizenNeedsGymManager.
 * The choose-activity command base type resolves to the gym subclass, so needs use its flag-driven
 * choice. Scene managers go through QueueInstance, and helper managers are created as scriptable
 * objects on resolve.
 */
namespace PC.Citizens.Needs
{
	using PC.Citizens;
	using PC.Logistics;
	using UnityEngine;
	using VM;
	using Zenject;
	using static PCDataBuildingsModesTuple;

	[JsonIgnoreSerialization]
	[CreateAssetMenu(fileName = "PCCitizenNeedsGymInstaller", menuName = "PC/Tests/Gyms/CitizenNeeds/Installer")]
	public class PCCitizenNeedsGymInstaller : VMObservableScriptableObjectInstaller
	{
		[SerializeField]
		private PCCitizenNeedsGymManager CitizenNeedsGymManager;

		[SerializeField] private PCCitizenManager CitizenManager;
		[SerializeField] private PCFormulaManager FormulaManager;
		[SerializeField] private PCDefaults Defaults;
		[SerializeField] private PCBuildingManager BuildingManager;
		[SerializeField] private PCResourceManager ResourceManager;
		[SerializeField] private PCLogisticManager LogisticManager;
		[SerializeField] private PCCitizenNeedsDataManager NeedsDataManager;

		public override void InstallBindings()
		{
			// IfNotBound leaves an existing PCDefaults binding in place. The same asset is still
			// queued with the other managers further down.
			this.Container.BindInstance(this.Defaults).IfNotBound();

			// Managers
			this.QueueInstance<PCCitizenNeedsGymManager, IGameManager>(this.CitizenNeedsGymManager);
			// AsCached makes every ITimeManager request get the same stub instance, which is
			// created on first resolve.
			this.Container.Bind<ITimeManager>()
				.To<PCCitizenNeedsGymManager.TimeManagerStub>()
				.FromMethod(this.CreateScriptableObject<PCCitizenNeedsGymManager.TimeManagerStub>)
				.AsCached();
			this.QueueInstance<PCResourceManager>(this.ResourceManager);
			this.QueueInstance<PCLogisticManager>(this.LogisticManager);
			this.QueueInstance<PCBuildingManager>(this.BuildingManager);
			this.QueueInstance<PCCitizenNeedsDataManager>(this.NeedsDataManager);
			this.QueueInstance<PCCitizenManager>(this.CitizenManager);
			this.QueueInstance<PCFormulaManager>(this.FormulaManager);
			this.QueueInstance<PCDefaults>(this.Defaults);
			
			// Factories
			this.Container.BindFactory<PCBuilding, PCBuilding.Factory>()
				.FromMethod(this.CreateScriptableObject<PCBuilding>);

			// Citizens
			this.Container.Bind<PCCitizenScheduleManager>().FromMethod(this.CreateScriptableObject<PCCitizenScheduleManager>).AsSingle();
			this.Container.Bind<PCCitizenTribeRelationManager>().FromMethod(this.CreateScriptableObject<PCCitizenTribeRelationManager>).AsSingle();
			this.Container.Bind<PCCitizenInfluenceManager>().FromMethod(this.CreateScriptableObject<PCCitizenInfluenceManager>).AsSingle();

			// Accommodation
			this.Container.Bind<IBuildingAccommodationDistributor>()
				.To<PCCitizenNeedsGymManager.BuildingAccommodationDistributorStub>()
				.FromMethod(this.CreateScriptableObject<PCCitizenNeedsGymManager.BuildingAccommodationDistributorStub>)
				.AsSingle(); 

			// Positions
			this.Container.Bind<PC.Positions.PCPositionChangeCommandManager>()
				.FromMethod(this.CreateScriptableObject<PC.Positions.PCPositionChangeCommandManager>)
				.AsSingle();

			// Factories 
			this.Container.BindFactory<System.Type, bool, System.Type, object,
				VMSerializableScriptableObject, VMSerializableScriptableObject.VMGenericFactory>()
					.FromMethod(this.CreateScriptableObject<VMSerializableScriptableObject>);

			// AsTransient creates a new gym command on every resolve, so each request gets its own
			// FulfilmentsByActivity and flags.
			this.Container.Bind<PCCitizenNeedsChooseActivityCommand>()
				.To<PCCitizenNeedsGymChooseActivityCommand>()
				.FromMethod(this.CreateScriptableObject<PCCitizenNeedsGymChooseActivityCommand>)
				.AsTransient();

			this.Container.BindFactory<EFunctionType, PCBuildingFunctionAbstract, PCBuildingFunction.FunctionFactory>()
				.FromFactory<PCBuildingFunction.FunctionFactory>();

			this.Container.BindFactory<PCResourceSet, PCResourceSet.Factory>()
				.FromNew();

			this.Container.BindFactory<MonoBehaviour, GenericMonoFactory>();

			// If no handler is attached to VMSetRoot, no root is set and nothing is reported.
			this.VMSetRoot?.Invoke(this.CitizenNeedsGymManager);
		}
	}
}
