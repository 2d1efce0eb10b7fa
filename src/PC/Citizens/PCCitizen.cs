namespace PC.Citizens
{
	using System;
	using System.Collections.Generic;
	using PC.Citizens.Needs;
	using UnityEngine;
	using Zenject;

	/// <summary>
	/// An inhabitant: the tribe it belongs to, the managers of its needs and its disease, and its
	/// statuses.
	/// </summary>
	public class PCCitizen : VMSerializableScriptableObject
	{
		[Inject] private PCCitizenManager CitizenManager;

		[field: SerializeField] public int ID { get; private set; }
		[field: SerializeField] public PCCitizenTribe Tribe { get; private set; }
		[field: SerializeField] public PCCitizenNeedManager NeedManager { get; private set; }
		[field: SerializeField] public PCCitizenDiseaseManager CitizenDiseaseManager { get; private set; }
		[SerializeField] private List<string> Statuses = new List<string>();

		public event Action<PCCitizen> EventDeath;
		public event Action EventNonSerializedCitizenStateChanged;

		public string GetId() => this.name;

		public void Initialize(PCCitizenTribe tribe)
		{
			this.Tribe = tribe;
			this.NeedManager = this.GenericFactory.Create<PCCitizenNeedManager>(this);
			this.NeedManager.Initialize(this);
			this.CitizenDiseaseManager = this.GenericFactory.Create<PCCitizenDiseaseManager>(this);
			this.CitizenDiseaseManager.Initialize(this);
			this.ID = ++this.CitizenManager.GetState().LastCitizenID;
			this.CitizenManager.GetState().AddCitizen(this);
		}

		public bool HasStatus(string id) => this.Statuses.Contains(id);

		public void SetStatus(string id, bool value)
		{
			if (value == this.HasStatus(id))
				return;
			if (value)
				this.Statuses.Add(id);
			else
				this.Statuses.Remove(id);
			this.EventNonSerializedCitizenStateChanged?.Invoke();
		}

		/// <summary>
		/// True while the citizen is among the users of a work activity's slots.
		/// </summary>
		public bool IsInWorkplace() =>
			this.NeedManager.CurrentExecutionCommand is ICitizenNeedActivityExecuteCommand command
			&& command.ActivityInstance.Asset.Data.Type == PCDataCitizenActivitiesTuple.EType.Work
			&& command.RelatedUsageSlots?.ActiveUsers.Contains(this) == true;

		public void Die()
		{
			this.CitizenManager.GetState().Citizens.Remove(this);
			this.EventDeath?.Invoke(this);
		}
	}

	/// <summary>
	/// A tribe's data: the multiplier of the need changes of each fulfilment, by fulfilment ID.
	/// </summary>
	[Serializable]
	public class PCDataCitizenTribeTuple : PCDataNamedTuple
	{
		public Dictionary<string, float> FulfillmentNeedChangeMultipliers = new Dictionary<string, float>();
	}

	/// <summary>
	/// An activity's data: its type and the IDs of the fulfilments that can carry it out.
	/// </summary>
	[Serializable]
	public class PCDataCitizenActivitiesTuple : PCDataNamedTuple
	{
		public EType Type;
		public List<string> Fulfillments = new List<string>();

		public enum EType
		{
			Standard,
			Interruptable,
			Work,
		}
	}
}
