/*
 * A started quest. It holds condition instances built from its quest's success descriptions and
 * checks them through the condition manager with itself as the context. On success it marks the
 * quest Completed and leaves the quest manager's active list.
 */
namespace PC.Quests
{
	using System.Collections.Generic;
	using PC.Conditions;
	using UnityEngine;
	using Zenject;

	/// <summary>
	/// A started quest, until it succeeds.
	/// </summary>
	public class PCQuestInstance : VMSerializableScriptableObject, IConditionContext
	{
		[Inject] private PCConditionManager ConditionManager;
		[Inject] private PCQuestManager QuestManager;

		[field: SerializeField] public PCQuest Quest { get; set; }
		[field: SerializeField] public string PromisedToLeaderId { get; set; }
		[field: SerializeField] public List<PCQuestConditionInstance> SuccessConditions { get; private set; } = new List<PCQuestConditionInstance>();
		[field: SerializeField] public Dictionary<string, object> ContextVariables { get; private set; } = new Dictionary<string, object>();

		public string GetContextId() => this.Quest.GetId();

		public bool CheckSuccessConditions() =>
			this.ConditionManager.CheckConditions(this.Quest.Asset.SuccessConditionDescriptions, this.Quest.Asset.Data.SuccessDependencies, this);

		public void SucceedQuest()
		{
			// Nothing checks the conditions here; the caller decides when to succeed. List.Remove
			// returns false if this instance was already removed.
			this.Quest.State = PCQuestState.Completed;
			this.QuestManager.GetState().ActiveQuestInstances.Remove(this);
			Debug.Log($"Quest [{this.GetContextId()}] succeeded");
		}
	}
}
