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
				this.State._QuestsById.Add(asset.Data.ID, quest);
			}

			this.TimeManager.RegisterClient(this, 1);
		}

		/// <summary>
		/// Starts a promise quest, promised to the leader.
		/// </summary>
		public void StartPromiseQuestById(string questId, string leaderId)
		{
			var questInstance = this.State._QuestsById[questId].StartQuest(true);
			if (questInstance != null)
				questInstance.PromisedToLeaderId = leaderId;
		}

		public void OnTick(int tickFrequency)
		{
			int sinceFirstCheck = this.TimeManager.CurrentTick - this.Defaults.FirstQuestHardCheckTicks();
			if (sinceFirstCheck < 0 || sinceFirstCheck % this.Defaults.Data.StandardQuestCheckTime != 0)
				return;

			foreach (var quest in this.State.Quests.Where(q => !q.IsPromiseQuest))
				quest.StartQuest(false);
			foreach (var questInstance in this.State.ActiveQuestInstances.ToList())
				if (questInstance.CheckSuccessConditions())
					questInstance.SucceedQuest();
		}
	}

	public class PCQuestManagerState : VMSerializableScriptableObject
	{
		public List<PCQuest> Quests = new List<PCQuest>();
		public List<PCQuestInstance> ActiveQuestInstances = new List<PCQuestInstance>();
		public Dictionary<string, PCQuest> _QuestsById = new Dictionary<string, PCQuest>();
	}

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
			this.Quest.State = PCQuestState.Completed;
			this.QuestManager.GetState().ActiveQuestInstances.Remove(this);
			Debug.Log($"Quest [{this.GetContextId()}] succeeded");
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

	[Serializable]
	public class PCDataQuestsTuple : PCDataNamedTuple
	{
		public bool IsPromiseQuest;
		public string StartingDependencies;
		public string SuccessDependencies;
	}

	public class PCQuestAsset : PCAsset<PCDataQuestsTuple>
	{
		[field: SerializeField] public List<PCConditionDescription> StartingConditionDescriptions { get; private set; } = new List<PCConditionDescription>();
		[field: SerializeField] public List<PCConditionDescription> SuccessConditionDescriptions { get; private set; } = new List<PCConditionDescription>();
	}
}
