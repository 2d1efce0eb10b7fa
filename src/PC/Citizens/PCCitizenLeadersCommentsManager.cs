namespace PC.Citizens
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using PC.Conditions;
	using PC.Extensions;
	using UnityEngine;
	using Zenject;
	using Random = UnityEngine.Random;

	/// <summary>
	/// The leaders' comments. Each tick, a comment whose conditions come to hold is queued; every
	/// IntervalCheckTicks ticks, one of the interval comments whose conditions hold is queued. A
	/// queued comment (or snippet) is shown when the one shown before has stayed CommentShowTicks ticks.
	/// </summary>
	[CreateAssetMenu(fileName = "PCCitizenLeadersCommentsManager", menuName = "PC/Managers/CitizenLeadersCommentsManager")]
	public class PCCitizenLeadersCommentsManager : PCManagerWithState<PCCitizenLeadersCommentsManagerState>, ITimeClient
	{
		[Inject] private ITimeManager TimeManager;

		[SerializeField] private List<PCCitizenLeaderCommentAsset> Comments = new List<PCCitizenLeaderCommentAsset>();
		[SerializeField] private int IntervalCheckTicks;
		[SerializeField] private int CommentShowTicks;

		public void Initialize()
		{
			foreach (var asset in this.Comments)
			{
				var comment = this.GenericFactory.Create<PCCitizenLeaderCommentInstance>(this.State, asset.Data.ID);
				comment.CommentAsset = asset;
				this.State.AllComments.Add(comment);
			}

			this.State.TicksLeftToIntervalComments = this.IntervalCheckTicks;
			this.TimeManager.RegisterClient(this, 1);
		}

		public void OnTick(int tickFrequency)
		{
			var state = this.State;
			foreach (var comment in state.AllComments.Where(c => !c.CommentAsset.Data.Interval))
			{
				if (!comment.CheckConditionsAndSetContext())
					state.AvailableComments.Remove(comment);
				else if (!state.AvailableComments.Contains(comment))
				{
					state.AvailableComments.Add(comment);
					state.Enqueue(comment);
				}
			}

			if (--state.TicksLeftToIntervalComments <= 0)
			{
				state.TicksLeftToIntervalComments = this.IntervalCheckTicks;
				state.AvailableIntervalCommentsList = state.AllComments.Where(c => c.CommentAsset.Data.Interval && c.CheckConditionsAndSetContext()).ToList();
				if (state.AvailableIntervalCommentsList.Count > 0)
					state.Enqueue(state.AvailableIntervalCommentsList[Random.Range(0, state.AvailableIntervalCommentsList.Count)]);
			}

			this.ShowNext(state.QueuedComments);
			this.ShowNext(state.QueuedSnippets);
		}

		private void ShowNext(PCCitizenLeaderCommentsQueue queue)
		{
			if (queue.TicksLeft > 0)
				queue.TicksLeft--;
			else if (queue.Comments.Count > 0)
			{
				this.State.LastComment = queue.Comments.Dequeue();
				queue.TicksLeft = this.CommentShowTicks;
				Debug.Log($"Leader comment: {this.State.LastCommentDebugString()}");
			}
		}
	}

	public class PCCitizenLeadersCommentsManagerState : VMSerializableScriptableObject
	{
		public List<PCCitizenLeaderCommentInstance> AllComments = new List<PCCitizenLeaderCommentInstance>();
		public List<PCCitizenLeaderCommentInstance> AvailableComments = new List<PCCitizenLeaderCommentInstance>();
		public List<PCCitizenLeaderCommentInstance> AvailableIntervalCommentsList = new List<PCCitizenLeaderCommentInstance>();
		public PCCitizenLeaderCommentsQueue QueuedComments = new PCCitizenLeaderCommentsQueue();
		public PCCitizenLeaderCommentsQueue QueuedSnippets = new PCCitizenLeaderCommentsQueue();
		public PCCitizenLeaderCommentInstance LastComment;
		public int TicksLeftToIntervalComments;

		public void Enqueue(PCCitizenLeaderCommentInstance comment) =>
			(comment.CommentAsset.Data.Snippet ? this.QueuedSnippets : this.QueuedComments).Comments.Enqueue(comment);

		/// <summary>
		/// Queues the comment whatever its conditions.
		/// </summary>
		public void DEBUG_ActivateComment(string id) => this.Enqueue(this.AllComments.Find(c => c.ID == id));

		public string GetDebugCommentsListCountState() =>
			$"all: {this.AllComments.Count}, available: {this.AvailableComments.Count}, available interval: {this.AvailableIntervalCommentsList.Count}";

		public int GetTicksLeftToIntervalComments() => this.TicksLeftToIntervalComments;
		public string GetQueuedCommentsDebugString() => this.QueuedComments.DebugString();
		public int GetTimeLeftToComments() => this.QueuedComments.TicksLeft;
		public string GetQueuedSnippetsDebugString() => this.QueuedSnippets.DebugString();
		public int GetTimeLeftToSnippet() => this.QueuedSnippets.TicksLeft;
		public string LastCommentDebugString() => this.LastComment ? this.LastComment.CommentToDebugString() : "";
	}

	[Serializable]
	public class PCCitizenLeaderCommentsQueue
	{
		public Queue<PCCitizenLeaderCommentInstance> Comments = new Queue<PCCitizenLeaderCommentInstance>();
		public int TicksLeft;

		public string DebugString() => string.Concat(this.Comments.Select(c => c.CommentToDebugString() + "\n"));
	}

	public class PCCitizenLeaderCommentInstance : VMSerializableScriptableObject, IConditionContext
	{
		[Inject] private PCConditionManager ConditionManager;

		private IReadOnlyDictionary<string, object> LastCheckResults;

		[field: SerializeField] public PCCitizenLeaderCommentAsset CommentAsset { get; set; }
		[field: SerializeField] public Dictionary<string, object> ContextVariables { get; private set; } = new Dictionary<string, object>();

		public string ID => this.CommentAsset.Data.ID;

		public string GetContextId() => this.ID;

		public IReadOnlyDictionary<string, object> GetLastCheckResults() => this.LastCheckResults;

		/// <summary>
		/// Checks the conditions and keeps their results, also in the context's variables.
		/// </summary>
		public bool CheckConditionsAndSetContext()
		{
			bool holds = this.ConditionManager.CheckConditions(this.CommentAsset.ConditionDescriptionsReadOnly, this.CommentAsset.Data.Dependencies, this, out this.LastCheckResults);
			foreach (var result in this.LastCheckResults)
				this.ContextVariables[result.Key] = result.Value;
			return holds;
		}

		public string CommentToDebugString() =>
			$"{this.ID}{(this.CommentAsset.Data.Interval ? " [interval]" : "")}{(this.CommentAsset.Data.Snippet ? " [snippet]" : "")} : {this.CommentAsset.Data.NameKey.GetTranslationFromId()}";
	}

	/// <summary>
	/// A comment: its text (NameKey), its dependencies, and whether it comes at interval checks and is
	/// a snippet.
	/// </summary>
	[Serializable]
	public class PCDataLeaderCommentsTuple : PCDataNamedTuple
	{
		public string Dependencies;
		public bool Interval;
		public bool Snippet;
	}

	public class PCCitizenLeaderCommentAsset : PCAssetWithConditions<PCDataLeaderCommentsTuple> { }
}
