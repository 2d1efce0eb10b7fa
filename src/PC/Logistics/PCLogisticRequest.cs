namespace PC.Logistics
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using PC.TerrainGrid;
	using UnityEngine;
	using VM;
	using Zenject;

	/// <summary>
	/// A job for a logistic executor: to carry along the path from its provider's tile to its
	/// destination. Made by its manager, it waits for a provider and an executor, and is disposed
	/// once done.
	/// </summary>
	public abstract class PCLogisticRequest : VMSerializableScriptableObject
	{
		public static event Action<PCLogisticRequest> EventRequestCreated;

		[Inject] protected PCTerrainGridManager TerrainGrid;
		[Inject] protected PCResourceManager ResourceManager;
		[Inject] private PCTimeManager TimeManager;

		[SerializeField] protected PCDataLogisticRequestTuple Data;
		[SerializeField] private PCTerrainGridTile Provider;
		protected Action<PCDataLogisticRequestTuple> MakeRequest;

		[field: SerializeField] public PCLogisticPoint Destination { get; private set; }
		[field: SerializeField] public PCLogisticRequestExecutor Executor { get; private set; }
		[field: SerializeField] public PCLogisticPath LogisticPath { get; private set; }
		[field: SerializeField] public int CreationTime { get; private set; }
		[field: SerializeField] public float LastCalculatedWeight { get; private set; }

		public event Action EventNonSerializedLastCalculatedWeightChanged;
		public event Action EventNonSerializedProviderSet;
		public event Action<PCLogisticRequest> EventRequestDisposed;

		/// <summary>
		/// makeRequest makes another request of the same manager.
		/// </summary>
		public virtual void Initialize(PCDataLogisticRequestTuple data, Action<PCDataLogisticRequestTuple> makeRequest)
		{
			this.Data = data;
			this.MakeRequest = makeRequest;
			this.Destination = this.TerrainGrid.GetTile(data.Destination).LogisticPoint;
			this.CreationTime = this.TimeManager.CurrentTick;
			EventRequestCreated?.Invoke(this);
		}

		public PCTerrainGridTile GetProvider() => this.Provider;

		/// <summary>
		/// The provider is the tile that the data names.
		/// </summary>
		public virtual void FindProvider() => this.SetProvider(this.TerrainGrid.GetTile(this.Data.Provider));

		protected void SetProvider(PCTerrainGridTile provider)
		{
			if (!provider)
				return;
			this.Provider = provider;
			this.EventNonSerializedProviderSet?.Invoke();
		}

		/// <summary>
		/// The weight of the request for the executor: the squared distance from the executor's base
		/// to the provider; the least weighs first.
		/// </summary>
		public float CalculateWeight(PCLogisticRequestExecutor executor)
		{
			this.LastCalculatedWeight = executor.ExecutorBase.GetLogisticPosition().DistanceSquared(this.Provider.GetLogisticPosition());
			this.EventNonSerializedLastCalculatedWeightChanged?.Invoke();
			return this.LastCalculatedWeight;
		}

		public virtual void Start(PCLogisticRequestExecutor executor)
		{
			this.Executor = executor;
			this.LogisticPath = this.Provider.LogisticPoint.GetPath(this.Destination, PCDataTilesTuple.EType.Infantry);
			this.LogisticPath.Calculate();
		}

		public virtual void Complete()
		{
		}

		public void Dispose()
		{
			this.EventRequestDisposed?.Invoke(this);
			Destroy(this);
		}
	}

	/// <summary>
	/// Brings an amount of a resource; its provider is the nearest building that provides the
	/// resource. An executor carries what it can, and the rest makes a new request.
	/// </summary>
	public class PCLogisticRequestResource : PCLogisticRequest
	{
		[field: SerializeField] public PCResource Resource { get; private set; }
		[field: SerializeField] public int GoalAmount { get; private set; }
		[field: SerializeField] public int ExecutingAmount { get; private set; }

		public override void Initialize(PCDataLogisticRequestTuple data, Action<PCDataLogisticRequestTuple> makeRequest)
		{
			this.Resource = this.ResourceManager.GetResource(data.Resource);
			this.GoalAmount = data.Amount;
			base.Initialize(data, makeRequest);
		}

		public override void FindProvider()
		{
			this.SetProvider(this.TerrainGrid.Tiles.Cast<PCTerrainGridTile>()
				.Where(tile => tile.TryGetStructure(out var structure) && structure.GetStructureContent() is PCBuildingInstance building
					&& building.Building.Asset.Data.Resources.Contains(this.Resource.Asset.Data.ID))
				.OrderBy(tile => tile.GetLogisticPosition().DistanceSquared(this.Destination.TilePosIndex))
				.FirstOrDefault());
		}

		public override void Start(PCLogisticRequestExecutor executor)
		{
			this.ExecutingAmount = Math.Min(this.GoalAmount, executor.Capacity);
			base.Start(executor);
		}

		public override void Complete()
		{
			if (this.GoalAmount > this.ExecutingAmount)
				this.MakeRequest(this.Data.WithAmount(this.GoalAmount - this.ExecutingAmount));
		}
	}

	/// <summary>
	/// Brings the resources salvaged at its provider.
	/// </summary>
	public class PCLogisticRequestScavenge : PCLogisticRequest
	{
		[field: SerializeField] public PCResourceSet ResourcesToScavenge { get; private set; } = new PCResourceSet();

		public override void Initialize(PCDataLogisticRequestTuple data, Action<PCDataLogisticRequestTuple> makeRequest)
		{
			foreach (var resource in data.Resources)
				this.ResourcesToScavenge.ValueByResource.Add(this.ResourceManager.GetResource(resource.Key), resource.Value);
			base.Initialize(data, makeRequest);
		}
	}

	/// <summary>
	/// Explores its provider, a tile with an exploration point, and reports to its destination.
	/// </summary>
	public class PCLogisticRequestExplore : PCLogisticRequest
	{
	}

	/// <summary>
	/// A request's data: the tiles of its provider and destination, a resource and its amount, and
	/// the resources to scavenge, by ID.
	/// </summary>
	[Serializable]
	public class PCDataLogisticRequestTuple
	{
		public Vector2Int Provider;
		public Vector2Int Destination;
		public string Resource;
		public int Amount;
		public Dictionary<string, int> Resources = new Dictionary<string, int>();

		public PCDataLogisticRequestTuple WithAmount(int amount)
		{
			var data = (PCDataLogisticRequestTuple)this.MemberwiseClone();
			data.Amount = amount;
			return data;
		}
	}

	public interface IResourceRequestManager
	{
		IEnumerable<PCLogisticRequest> GetAllRequests();
	}

	/// <summary>
	/// Makes requests of one kind, those of its data at the start, and keeps them until they are
	/// disposed.
	/// </summary>
	public abstract class PCLogisticRequestsManager<TRequest> : VMSerializableScriptableObject
		where TRequest : PCLogisticRequest
	{
		[SerializeField] private List<PCDataLogisticRequestTuple> StartingRequests = new List<PCDataLogisticRequestTuple>();
		private readonly List<TRequest> Requests = new List<TRequest>();

		public IEnumerable<PCLogisticRequest> GetAllRequests() => this.Requests;

		public void Initialize()
		{
			foreach (var data in this.StartingRequests)
				this.CreateRequest(data);
		}

		public void CreateRequest(PCDataLogisticRequestTuple data)
		{
			var request = this.GenericFactory.Create<TRequest>(this);
			this.Requests.Add(request);
			request.EventRequestDisposed += disposed => this.Requests.Remove(request);
			request.Initialize(data, this.CreateRequest);
		}
	}

	[CreateAssetMenu(fileName = "PCResourceRequestsManager", menuName = "PC/Managers/Logistics/ResourceRequests")]
	public class PCResourceRequestsManager : PCLogisticRequestsManager<PCLogisticRequestResource>, IResourceRequestManager { }

	[CreateAssetMenu(fileName = "PCConstructionsRequestsManager", menuName = "PC/Managers/Logistics/ConstructionsRequests")]
	public class PCConstructionsRequestsManager : PCLogisticRequestsManager<PCLogisticRequestResource> { }

	[CreateAssetMenu(fileName = "PCEventRequestsManager", menuName = "PC/Managers/Logistics/EventRequests")]
	public class PCEventRequestsManager : PCLogisticRequestsManager<PCLogisticRequestResource> { }

	[CreateAssetMenu(fileName = "PCScavengeRequestsManager", menuName = "PC/Managers/Logistics/ScavengeRequests")]
	public class PCScavengeRequestsManager : PCLogisticRequestsManager<PCLogisticRequestScavenge> { }

	[CreateAssetMenu(fileName = "PCExploreRequestsManager", menuName = "PC/Managers/Logistics/ExploreRequests")]
	public class PCExploreRequestsManager : PCLogisticRequestsManager<PCLogisticRequestExplore> { }
}
