namespace PC.Logistics
{
	using System;
	using System.Collections.Generic;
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
}
