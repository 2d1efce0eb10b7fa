/*
 * Holds the resources that the resource manager creates and looks up by ID.
 */
namespace PC.Logistics
{
	using System.Collections.Generic;

	public class PCResourceManagerState : VMSerializableScriptableObject
	{
		public List<PCResource> Resources = new List<PCResource>();
	}
}
