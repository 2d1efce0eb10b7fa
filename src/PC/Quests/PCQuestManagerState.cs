/*
 * Quest manager state: every quest, the active instances that starting and success add and remove,
 * and a lookup of quests by ID.
 */
namespace PC.Quests
{
	using System.Collections.Generic;

	public class PCQuestManagerState : VMSerializableScriptableObject
	{
		public List<PCQuest> Quests = new List<PCQuest>();
		public List<PCQuestInstance> ActiveQuestInstances = new List<PCQuestInstance>();
		public Dictionary<string, PCQuest> _QuestsById = new Dictionary<string, PCQuest>();
	}
}
