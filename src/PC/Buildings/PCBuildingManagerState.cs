/*
 * Saved derelicts, copied in by PCBuildingManager.Initialize.
 */
namespace PC
{
	using System.Collections.Generic;

	public class PCBuildingManagerState : VMSerializableScriptableObject
	{
		public List<PCDerelictInstance> Derelicts = new List<PCDerelictInstance>();

		/// <summary>
		/// Returns a new list, which is empty when none match.
		/// </summary>
		public List<PCDerelictInstance> GetAllDerelictsWithEvent(string eventId) => this.Derelicts.FindAll(d => d.EventId == eventId);
	}
}
