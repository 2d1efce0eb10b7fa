/*
 * A quest's runtime object. It reads its ID, promise flag and condition lists from its asset, and
 * checks its start conditions through the condition manager with itself as the context. Starting
 * it creates an instance that carries the success conditions and joins the quest manager's active
 * list. Its State moves from Waiting to Active here, and the instance later sets it to Completed.
 */
namespace PC.Quests
{
	using System.Collections.Generic;
	using PC.Conditions;
	using UnityEngine;
	using Zenject;

	public class PCQuest : VMSerializableScriptableObject, IConditionContext
	{
		[Inject] private PCConditionManager ConditionManager;
		[Inject] private PCQuestManager QuestManager;

		[field: SerializeField] public PCQuestAsset Asset { get; set; }
		[field: SerializeField] public PCQuestState State { get; set; }
		[field: SerializeField] public Dictionary<string, object> ContextVariables { get; private set; } = new Dictionary<string, object>();

		public bool IsPromiseQuest => this.Asset.Data.IsPromiseQuest;
		public IReadOnlyCollection<PCConditionDescription> StartingConditions => this.Asset.StartingConditionDescriptions;

		public string GetId() => this.Asset.Data.ID;

		public string GetContextId() => this.GetId();

		public bool CheckStartConditions(out IReadOnlyDictionary<string, object> results) =>
			this.ConditionManager.CheckConditions(this.StartingConditions, this.Asset.Data.StartingDependencies, this, out results);

		/// <summary>
		/// Starts the waiting quest when its start conditions hold, or anyway when forced; returns
		/// its instance, or null when it doesn't start.
		/// </summary>
		public PCQuestInstance StartQuest(bool force)
		{
			// Only a Waiting quest can start, so a second call returns null. Force skips only the
			// condition check, and short-circuiting means the conditions are not evaluated at all
			// when forced.
			if (this.State != PCQuestState.Waiting || (!force && !this.CheckStartConditions(out _)))
				return null;

			var questInstance = this.GenericFactory.Create<PCQuestInstance>(this, this.GetId());
			questInstance.Quest = this;
			foreach (var description in this.Asset.SuccessConditionDescriptions)
				questInstance.SuccessConditions.Add(new PCQuestConditionInstance(description, questInstance));
			this.State = PCQuestState.Active;
			this.QuestManager.GetState().ActiveQuestInstances.Add(questInstance);
			Debug.Log($"Quest [{this.GetId()}] started");
			return questInstance;
		}
	}
}
