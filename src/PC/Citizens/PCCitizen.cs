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
	/// A citizen's disease, which follows its health need: hidden above 50 (low health), serious
	/// above 70, severe above 90. Its source is the fulfilment that the citizen fell sick at.
	/// </summary>
	public class PCCitizenDiseaseManager : VMSerializableScriptableObject
	{
		[Inject] private PCCitizenManager CitizenManager;

		[SerializeField] private PCCitizen Citizen;
		[SerializeField] private int Stage = -1;
		[field: SerializeField] public string DiseaseSource { get; private set; } = "";

		public void Initialize(PCCitizen citizen)
		{
			this.Citizen = citizen;
			var health = citizen.NeedManager.GetHealthNeed();
			if (health == null)
				return;
			health.EventNonSerializedOnNeedValueChanged += this.OnHealthChanged;
			this.OnHealthChanged();
		}

		private void OnHealthChanged()
		{
			float health = this.Citizen.NeedManager.GetHealthNeed().Value;
			int stage = health > 90 ? 2 : health > 70 ? 1 : health > 50 ? 0 : -1;
			if (stage == this.Stage)
				return;
			if (stage < 0)
				this.DiseaseSource = "";
			else if (this.Stage < 0)
				this.DiseaseSource = this.Citizen.NeedManager.CurrentExecutionCommand?.GetFulfillmentInstance.Data.ID ?? "";
			this.Stage = stage;
			for (int i = 0; i < 3; i++)
				this.Citizen.SetStatus("Disease_" + i, i == stage);
			this.CitizenManager.GetState().InvokeSickCitizenChanged();
		}
	}

	/// <summary>
	/// A tribe of citizens, with the need changes of its fulfilments.
	/// </summary>
	public class PCCitizenTribe : VMSerializableScriptableObject
	{
		[SerializeField] private PCDataCitizenTribeTuple Data;
		[field: SerializeField] public List<PCCitizen> Citizens { get; private set; } = new List<PCCitizen>();
		[field: SerializeField] public CitizensManager TribeCitizensManager { get; private set; }
		[field: SerializeField] public PCCitizen TribeLeader { get; private set; }

		public void Initialize(PCDataCitizenTribeTuple data)
		{
			this.Data = data;
			this.TribeCitizensManager = new CitizensManager(this);
		}

		/// <summary>
		/// The change that a fulfilment makes to a need in this tribe: the base change times the
		/// tribe's multiplier for that fulfilment, or the base change where the tribe has none.
		/// </summary>
		public float GetTribeFulfillmentNeedChangeValue(string fulfillmentID, float baseChange)
		{
			return this.Data.FulfillmentNeedChangeMultipliers.TryGetValue(fulfillmentID, out var multiplier) ? baseChange * multiplier : baseChange;
		}

		/// <summary>
		/// Adds the tribe's citizens and removes them.
		/// </summary>
		[Serializable]
		public class CitizensManager
		{
			[SerializeField] private PCCitizenTribe Tribe;
			[SerializeField] private int CitizensAdded;

			public CitizensManager(PCCitizenTribe tribe)
			{
				this.Tribe = tribe;
			}

			/// <summary>
			/// Adds citizens named by the tribe and their number; the first one is the leader while
			/// the tribe has none.
			/// </summary>
			public void AddCitizens(int count)
			{
				for (int i = 0; i < count; i++)
				{
					var citizen = this.Tribe.GenericFactory.Create<PCCitizen>(this.Tribe, $"{this.Tribe.name}_{++this.CitizensAdded}");
					citizen.Initialize(this.Tribe);
					this.Tribe.Citizens.Add(citizen);
					if (!this.Tribe.TribeLeader)
						this.Tribe.TribeLeader = citizen;
				}
			}

			public void KillCitizen(PCCitizen citizen)
			{
				this.Tribe.Citizens.Remove(citizen);
				if (citizen == this.Tribe.TribeLeader)
					this.Tribe.TribeLeader = this.Tribe.Citizens.Count > 0 ? this.Tribe.Citizens[0] : null;
				citizen.Die();
				citizen.NeedManager.Dispose();
				UnityEngine.Object.Destroy(citizen);
			}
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
