namespace PC.Citizens
{
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// Makes the tribes of its data and counts and kills their citizens; the first tribe is the
	/// default one.
	/// </summary>
	[CreateAssetMenu(fileName = "PCCitizenManager", menuName = "PC/Managers/CitizenManager")]
	public class PCCitizenManager : PCManagerWithState<PCCitizenManagerState>
	{
		[SerializeField] private List<PCDataCitizenTribeTuple> Tribes = new List<PCDataCitizenTribeTuple>();

		public void Initialize()
		{
			foreach (var data in this.Tribes)
			{
				var tribe = this.GenericFactory.Create<PCCitizenTribe>(this.State, data.ID);
				tribe.Initialize(data);
				this.State.Tribes.Add(tribe);
			}
		}

		public PCCitizenTribe GetDefaultTribe() => this.State.Tribes[0];

		public List<PCCitizen> GetAllCitizens() => this.State.Citizens;

		public int GetTotalCitizenCount() => this.State.Tribes.Sum(tribe => tribe.Citizens.Count);

		/// <summary>
		/// Kills that many citizens, the last added of each tribe first.
		/// </summary>
		public void KillCitizens(int count)
		{
			foreach (var tribe in this.State.Tribes)
			{
				for (; count > 0 && tribe.Citizens.Count > 0; count--)
					tribe.TribeCitizensManager.KillCitizen(tribe.Citizens[tribe.Citizens.Count - 1]);
			}
		}
	}

	public class PCClusterCitizenManager { }
}
