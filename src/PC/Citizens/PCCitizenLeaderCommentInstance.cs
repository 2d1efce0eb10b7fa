/*
 * Pairs one comment asset with the context that its conditions are checked in, and keeps the last
 * results both on their own and merged into the context variables.
 */
namespace PC.Citizens
{
	using System.Collections.Generic;
	using PC.Conditions;
	using PC.Extensions;
	using UnityEngine;
	using Zenject;

	public class PCCitizenLeaderCommentInstance : VMSerializableScriptableObject, IConditionContext
	{
		[Inject] private PCConditionManager ConditionManager;

		/// <summary>
		/// Null until the first check. Each check replaces it with a new dictionary keyed by
		/// condition id.
		/// </summary>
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
			// For a manual condition, the value read from ContextVariables is written back
			// unchanged below, and a missing one is stored as false.
			bool holds = this.ConditionManager.CheckConditions(this.CommentAsset.ConditionDescriptionsReadOnly, this.CommentAsset.Data.Dependencies, this, out this.LastCheckResults);
			foreach (var result in this.LastCheckResults)
				this.ContextVariables[result.Key] = result.Value;
			return holds;
		}

		public string CommentToDebugString() =>
			$"{this.ID}{(this.CommentAsset.Data.Interval ? " [interval]" : "")}{(this.CommentAsset.Data.Snippet ? " [snippet]" : "")} : {this.CommentAsset.Data.NameKey.GetTranslationFromId()}";
	}
}
