/*
 * Saved lookup tables that PCCitizenNeedsDataManager.Initialize fills by ID.
 */
namespace PC.Citizens.Needs
{
	using System.Collections.Generic;

	public class PCCitizenNeedsDataManagerState : VMSerializableScriptableObject
	{
		/// <summary>
		/// Each activity's fulfilments are the same instances that are stored in
		/// ActivitiesFulfillmentsByID.
		/// </summary>
		public Dictionary<string, PCCitizenActivityInstance> ActivitiesByID = new Dictionary<string, PCCitizenActivityInstance>();
		public Dictionary<string, PCCitizenFulfillmentInstance> ActivitiesFulfillmentsByID = new Dictionary<string, PCCitizenFulfillmentInstance>();
	}
}
