namespace PC.Logistics
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using PC.Citizens;
	using PC.TerrainGrid;
	using UnityEngine;
	using Zenject;

	/// <summary>
	/// The logistic executors. On each logistic tick an executor carries its request along the
	/// path, LogisticPointsPerLogisticTick of the path's cost a tick, and completes it at the end
	/// (or cancels it where no path exists); then each free executor takes the open request of
	/// least weight. An executor's citizen is locked while it carries; an executor whose citizen
	/// dies is disposed.
	/// </summary>
	[CreateAssetMenu(fileName = "PCExecutorsManager", menuName = "PC/Managers/Logistics/Executors")]
	public class PCExecutorsManager : VMSerializableScriptableObject, ITimeClient
	{
		[Inject] private PCDefaults Defaults;
		[Inject] private ITimeManager TimeManager;
		[Inject] private PCTerrainGridManager TerrainGrid;
		[Inject] private PCCitizenManager CitizenManager;
		[Inject] private IResourceRequestManager ResourceRequestManager;
		[Inject] private PCConstructionsRequestsManager ConstructionsRequestsManager;
		[Inject] private PCScavengeRequestsManager ScavengeRequestsManager;
		[Inject] private PCExploreRequestsManager ExploreRequestsManager;
		[Inject] private PCEventRequestsManager EventRequestsManager;

		[SerializeField] private int Capacity;
		[SerializeField] private List<PCDataLogisticExecutorTuple> StartingExecutors = new List<PCDataLogisticExecutorTuple>();

		[field: SerializeField] public List<PCLogisticRequestExecutor> Executors { get; private set; } = new List<PCLogisticRequestExecutor>();

		public event Action<PCLogisticRequestExecutor> EventExecutorAdded, EventExecutorRequestStarted, EventExecutorRequestCompleted, EventExecutorRequestCanceled, EventExecutorDisposed;

		public void Initialize()
		{
			foreach (var data in this.StartingExecutors)
				this.AddExecutor(this.CitizenManager.GetAllCitizens().Find(citizen => citizen.ID == data.Citizen), this.TerrainGrid.GetTile(data.Base));
			this.TimeManager.RegisterClient(this, this.Defaults.BaseTicksPerLogisticTick);
		}

		public PCLogisticRequestExecutor AddExecutor(PCCitizen citizen, PCTerrainGridTile executorBase)
		{
			var executor = this.GenericFactory.Create<PCLogisticRequestExecutor>(this);
			executor.Initialize(citizen, executorBase, this.Capacity);
			if (citizen)
				citizen.EventDeath += this.OnCitizenDeath;
			this.Executors.Add(executor);
			this.EventExecutorAdded?.Invoke(executor);
			return executor;
		}

		public void OnTick(int tickFrequency)
		{
			foreach (var executor in this.Executors.Where(e => e.IsExecutingRequest()).ToList())
			{
				var path = executor.RequestExecuteCommand.GetRequest().LogisticPath.PathFindingData;
				if (path.PathState == EPathState.NotExists)
					this.Finish(executor, false);
				else if (path.IsReady() && executor.RequestExecuteCommand.Advance(this.Defaults.LogisticPointsPerLogisticTick) >= path.PathValue)
					this.Finish(executor, true);
			}

			var openRequests = this.ResourceRequestManager.GetAllRequests()
				.Concat(this.ConstructionsRequestsManager.GetAllRequests())
				.Concat(this.ScavengeRequestsManager.GetAllRequests())
				.Concat(this.ExploreRequestsManager.GetAllRequests())
				.Concat(this.EventRequestsManager.GetAllRequests())
				.Where(request => request.Executor == null).ToList();
			foreach (var request in openRequests.Where(request => !request.GetProvider()))
				request.FindProvider();
			openRequests.RemoveAll(request => !request.GetProvider());

			foreach (var executor in this.Executors.Where(e => !e.IsExecutingRequest()).ToList())
			{
				if (openRequests.Count == 0)
					return;
				var request = openRequests.OrderBy(r => r.CalculateWeight(executor)).First();
				openRequests.Remove(request);
				request.Start(executor);
				executor.RequestExecuteCommand = new PCLogisticRequestExecuteCommand(request);
				if (executor.Citizen)
					executor.Citizen.NeedManager.SetLock(true);
				this.EventExecutorRequestStarted?.Invoke(executor);
			}
		}

		/// <summary>
		/// The executor is free before its listeners hear of it, and the request is disposed after.
		/// </summary>
		private void Finish(PCLogisticRequestExecutor executor, bool completed)
		{
			var request = executor.RequestExecuteCommand.GetRequest();
			executor.RequestExecuteCommand = null;
			if (executor.Citizen)
				executor.Citizen.NeedManager.SetLock(false);
			if (completed)
				request.Complete();
			(completed ? this.EventExecutorRequestCompleted : this.EventExecutorRequestCanceled)?.Invoke(executor);
			request.Dispose();
		}

		private void OnCitizenDeath(PCCitizen citizen)
		{
			var executor = this.Executors.Find(e => e.Citizen == citizen);
			if (executor.IsExecutingRequest())
				this.Finish(executor, false);
			this.Executors.Remove(executor);
			this.EventExecutorDisposed?.Invoke(executor);
			Destroy(executor);
		}
	}

	/// <summary>
	/// An executor's carrying of a request: the cost of the path covered so far.
	/// </summary>
	[Serializable]
	public class PCLogisticRequestExecuteCommand
	{
		[SerializeField] private PCLogisticRequest Request;
		[SerializeField] private float Progress;

		public PCLogisticRequestExecuteCommand(PCLogisticRequest request)
		{
			this.Request = request;
		}

		public PCLogisticRequest GetRequest() => this.Request;

		public float Advance(float cost) => this.Progress += cost;
	}

	/// <summary>
	/// An executor's data: its citizen's ID (none where no citizen has it) and its base's tile.
	/// </summary>
	[Serializable]
	public class PCDataLogisticExecutorTuple
	{
		public int Citizen;
		public Vector2Int Base;
	}
}
