namespace PC.Citizens.Needs
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using VM;

	/// <summary>
	/// The needs, activities and fulfilments of the data; Initialize makes the activity and
	/// fulfilment instances, by ID.
	/// </summary>
	[CreateAssetMenu(fileName = "PCCitizenNeedsDataManager", menuName = "PC/Managers/CitizenNeedsDataManager")]
	public class PCCitizenNeedsDataManager : PCManagerWithState<PCCitizenNeedsDataManagerState>
	{
		[field: SerializeField] public List<PCDataNeedsWorkplaceSheetTuple> Needs { get; private set; } = new List<PCDataNeedsWorkplaceSheetTuple>();
		[SerializeField] private List<PCCitizenActivityAsset> Activities = new List<PCCitizenActivityAsset>();
		[SerializeField] private List<PCDataActivitiesFulfillmentsTuple> Fulfillments = new List<PCDataActivitiesFulfillmentsTuple>();

		public void Initialize(VMRoot root)
		{
			foreach (var fulfillment in this.Fulfillments)
				this.State.ActivitiesFulfillmentsByID.Add(fulfillment.ID, new PCCitizenFulfillmentInstance(fulfillment));

			foreach (var activity in this.Activities)
			{
				var fulfillments = activity.Data.Fulfillments.Select(id => this.State.ActivitiesFulfillmentsByID[id]).ToList();
				this.State.ActivitiesByID.Add(activity.Data.ID, new PCCitizenActivityInstance(activity, fulfillments));
			}
		}
	}

	/// <summary>
	/// A need: whether it is positive, its starting value and its activity thresholds.
	/// </summary>
	[Serializable]
	public class PCDataNeedsWorkplaceSheetTuple : PCDataNamedTuple
	{
		public bool IsPositive;
		public float Value;
		public List<ActivityThresholdTuple> ActivityThresholds = new List<ActivityThresholdTuple>();

		/// <summary>
		/// The activity (Item3) that the need offers with a weight (Item4) while its value is from
		/// Item1 to Item2.
		/// </summary>
		[Serializable]
		public class ActivityThresholdTuple
		{
			public float Item1;
			public float Item2;
			public string Item3;
			public int Item4;
		}
	}

	/// <summary>
	/// A fulfilment: the change that it makes to each need, by need ID, and the ticks that it lasts.
	/// </summary>
	[Serializable]
	public class PCDataActivitiesFulfillmentsTuple : PCDataNamedTuple
	{
		public int Duration;
		public List<VMTuple<string, float>> NeedsChange = new List<VMTuple<string, float>>();
	}
}
