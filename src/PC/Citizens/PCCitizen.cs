namespace PC.Citizens
{
	using System;
	using System.Collections.Generic;
	using PC.Citizens.Needs;
	using UnityEngine;

	/// <summary>
	/// An inhabitant: the tribe it belongs to and the manager of its needs.
	/// </summary>
	public class PCCitizen : VMSerializableScriptableObject
	{
		[field: SerializeField] public PCCitizenTribe Tribe { get; private set; }
		[field: SerializeField] public PCCitizenNeedManager NeedManager { get; private set; }

		public string GetId() => this.name;

		public void Initialize(PCCitizenTribe tribe)
		{
			this.Tribe = tribe;
			this.NeedManager = this.GenericFactory.Create<PCCitizenNeedManager>(this);
			this.NeedManager.Initialize(this);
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
	/// An activity's data: the IDs of the fulfilments that can carry it out.
	/// </summary>
	[Serializable]
	public class PCDataCitizenActivitiesTuple : PCDataNamedTuple
	{
		public List<string> Fulfillments = new List<string>();
	}
}
