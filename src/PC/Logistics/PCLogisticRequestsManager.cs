namespace PC.Logistics
{
	using System.Collections.Generic;
	using UnityEngine;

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
}
