/*
 * Holds the comment manager's runtime data: every comment instance, the ones whose conditions
 * currently hold, the two show queues and the last comment shown.
 */
namespace PC.Citizens
{
	using System.Collections.Generic;

	public class PCCitizenLeadersCommentsManagerState : VMSerializableScriptableObject
	{
		public List<PCCitizenLeaderCommentInstance> AllComments = new List<PCCitizenLeaderCommentInstance>();
		/// <summary>
		/// Holds only non-interval comments, so each is queued once per run of its conditions
		/// holding.
		/// </summary>
		public List<PCCitizenLeaderCommentInstance> AvailableComments = new List<PCCitizenLeaderCommentInstance>();
		/// <summary>
		/// Replaced with a new list at each interval check.
		/// </summary>
		public List<PCCitizenLeaderCommentInstance> AvailableIntervalCommentsList = new List<PCCitizenLeaderCommentInstance>();
		public PCCitizenLeaderCommentsQueue QueuedComments = new PCCitizenLeaderCommentsQueue();
		public PCCitizenLeaderCommentsQueue QueuedSnippets = new PCCitizenLeaderCommentsQueue();
		public PCCitizenLeaderCommentInstance LastComment;
		public int TicksLeftToIntervalComments;

		/// <summary>
		/// Snippets and ordinary comments go to separate queues, and each queue has its own show
		/// countdown.
		/// </summary>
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
		/// <summary>
		/// Empty before any comment is shown; the Unity object test is also false once LastComment
		/// has been destroyed.
		/// </summary>
		public string LastCommentDebugString() => this.LastComment ? this.LastComment.CommentToDebugString() : "";
	}
}
