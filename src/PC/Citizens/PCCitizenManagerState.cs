/*
 * Shared by the citizen manager and every citizen: citizens add themselves through AddCitizen and
 * take their IDs from LastCitizenID.
 */
namespace PC.Citizens
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// The tribes and the living citizens; each new citizen gets the next ID.
	/// </summary>
	public class PCCitizenManagerState : VMSerializableScriptableObject
	{
		public List<PCCitizenTribe> Tribes = new List<PCCitizenTribe>();
		public List<PCCitizen> Citizens = new List<PCCitizen>();
		/// <summary>
		/// Each new citizen pre-increments it, so the first citizen gets ID 1.
		/// </summary>
		public int LastCitizenID;

		public event Action<PCCitizen> EventNonSerializedCitizenCreated;
		public event Action EventSickCitizenChanged;

		public void AddCitizen(PCCitizen citizen)
		{
			this.Citizens.Add(citizen);
			this.EventNonSerializedCitizenCreated?.Invoke(citizen);
		}

		public void InvokeSickCitizenChanged() => this.EventSickCitizenChanged?.Invoke();

		/// <summary>
		/// Builds a new list on each call, in tribe order.
		/// </summary>
		public List<PCCitizenTribe> GetActiveTribes() => this.Tribes.FindAll(tribe => tribe.Citizens.Count > 0);
	}
}
