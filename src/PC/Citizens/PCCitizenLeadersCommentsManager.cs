/*
 * Queues and shows the leaders' comments on the time manager's ticks. Initialize needs the state
 * that PreInitialize makes: it fills that state with one instance per comment asset and registers
 * for ticks. OnTick then queues comments and lets the comments queue and the snippets queue each
 * show their next one.
 */
namespace PC.Citizens
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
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
			// With frequency 1, OnTick runs on every tick.
			this.TimeManager.RegisterClient(this, 1);
		}

		public void OnTick(int tickFrequency)
		{
			var state = this.State;
			foreach (var comment in state.AllComments.Where(c => !c.CommentAsset.Data.Interval))
			{
				// A comment is queued only when its conditions turn true. While they keep holding,
				// it stays in AvailableComments and is skipped; once they fail, it is removed, so
				// the next success queues it again.
				if (!comment.CheckConditionsAndSetContext())
					state.AvailableComments.Remove(comment);
				else if (!state.AvailableComments.Contains(comment))
				{
					state.AvailableComments.Add(comment);
					state.Enqueue(comment);
				}
			}

			// With IntervalCheckTicks 3 the counter goes 2, 1, 0, so the check runs every third
			// tick; 0 or less runs it every tick.
			if (--state.TicksLeftToIntervalComments <= 0)
			{
				state.TicksLeftToIntervalComments = this.IntervalCheckTicks;
				// Checks every interval comment, which updates each one's context; a comment
				// already queued can be queued again.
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
				// Both queues write LastComment, so on a tick where both show one, the snippet
				// ends up as the last comment.
				this.State.LastComment = queue.Comments.Dequeue();
				// With CommentShowTicks 2, a comment shown at tick t is followed at tick t+3 at
				// the soonest.
				queue.TicksLeft = this.CommentShowTicks;
				Debug.Log($"Leader comment: {this.State.LastCommentDebugString()}");
			}
		}
	}

	[Serializable]
	public class PCCitizenLeaderCommentsQueue
	{
		public Queue<PCCitizenLeaderCommentInstance> Comments = new Queue<PCCitizenLeaderCommentInstance>();
		public int TicksLeft;

		public string DebugString() => string.Concat(this.Comments.Select(c => c.CommentToDebugString() + "\n"));
	}
}
