/*
 * Makes one quest per asset at initialization and keeps it in the state both in a list and by ID;
 * the time manager then calls OnTick every tick. A tick that falls on a regular check calls
 * StartQuest on each non-promise quest, then succeeds the active instances whose success
 * conditions hold. Promise quests are started only through StartPromiseQuestById, which records
 * the leader on the instance it gets back.
 */
namespace PC.Quests
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using PC.Conditions;
	using UnityEngine;
	using Zenject;

	public enum PCQuestState { Waiting, Active, Completed }

	/// <summary>
	/// The game's quests. A regular check (first after PCDefaults.FirstQuestHardCheckTicks, then every
	/// StandardQuestCheckTime ticks) starts the waiting quests whose start conditions hold, promise
	/// quests aside, and succeeds the active ones whose success conditions hold.
	/// </summary>
	[CreateAssetMenu(fileName = "PCQuestManager", menuName = "PC/Managers/QuestManager")]
	public class PCQuestManager : PCManagerWithState<PCQuestManagerState>, ITimeClient
	{
		[Inject] private PCTimeManager TimeManager;
		[Inject] private PCDefaults Defaults;

		[SerializeField] private List<PCQuestAsset> Quests = new List<PCQuestAsset>();

		public void Initialize()
		{
			foreach (var asset in this.Quests)
			{
				var quest = this.GenericFactory.Create<PCQuest>(this.State, asset.Data.ID);
				quest.Asset = asset;
				this.State.Quests.Add(quest);
				// Dictionary.Add throws on a repeated ID, after the quest has already joined the
				// list.
				this.State._QuestsById.Add(asset.Data.ID, quest);
			}

			this.TimeManager.RegisterClient(this, 1);
		}

		/// <summary>
		/// Starts a promise quest, promised to the leader.
		/// </summary>
		public void StartPromiseQuestById(string questId, string leaderId)
		{
			// An unknown ID throws on the indexer; a null instance from StartQuest leaves no
			// leader recorded.
			var questInstance = this.State._QuestsById[questId].StartQuest(true);
			if (questInstance != null)
				questInstance.PromisedToLeaderId = leaderId;
		}

		public void OnTick(int tickFrequency)
		{
			// Example: 30 seconds at 0.1 seconds a tick puts the first check at tick 300; with
			// StandardQuestCheckTime 50, checks run at 300, 350, 400, and tick 320 is skipped
			// since 20 % 50 is not 0.
			int sinceFirstCheck = this.TimeManager.CurrentTick - this.Defaults.FirstQuestHardCheckTicks();
			if (sinceFirstCheck < 0 || sinceFirstCheck % this.Defaults.Data.StandardQuestCheckTime != 0)
				return;

			foreach (var quest in this.State.Quests.Where(q => !q.IsPromiseQuest))
				quest.StartQuest(false);
			// ToList iterates a snapshot, so the loop is unaffected if succeeding a quest changes
			// the active instances.
			foreach (var questInstance in this.State.ActiveQuestInstances.ToList())
				if (questInstance.CheckSuccessConditions())
					questInstance.SucceedQuest();
		}
	}

	/// <summary>
	/// A success condition of a started quest.
	/// </summary>
	[Serializable]
	public class PCQuestConditionInstance
	{
		[field: SerializeField] public PCConditionDescription ConditionDescription { get; private set; }
		[SerializeField] private PCQuestInstance QuestInstance;

		public PCQuestConditionInstance(PCConditionDescription conditionDescription, PCQuestInstance questInstance)
		{
			this.ConditionDescription = conditionDescription;
			this.QuestInstance = questInstance;
		}

		public bool IsFulfilled() => this.ConditionDescription.Condition.TryToCheckCondition(this.ConditionDescription, this.QuestInstance);

		public string GetLog() => this.ConditionDescription.GetLog(this.QuestInstance);

		public bool TryFullfill() => this.ConditionDescription.Condition.TryFullfillCondition(this.ConditionDescription, this.QuestInstance);

		public bool TryUnfullfill() => this.ConditionDescription.Condition.TryUnfullfillCondition(this.ConditionDescription, this.QuestInstance);
	}
}
