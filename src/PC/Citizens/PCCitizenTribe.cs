namespace PC.Citizens
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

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
}
