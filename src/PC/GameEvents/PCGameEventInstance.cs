namespace PC.GameEvents
{
	using System.Collections.Generic;
	using PC.Conditions;
	using UnityEngine;
	using Zenject;

	/// <summary>
	/// An event of the game; after it happens, it can't return before its return time has passed.
	/// </summary>
	public class PCGameEventInstance : VMSerializableScriptableObject, IConditionContext
	{
		[Inject] private PCConditionManager ConditionManager;

		[field: SerializeField] public PCGameEventHubAsset HubAsset { get; set; }
		[field: SerializeField] public int ReturnInTicksCount { get; set; }
		[field: SerializeField] public Dictionary<string, object> ContextVariables { get; private set; } = new Dictionary<string, object>();

		public string GetContextId() => this.HubAsset.Data.ID;

		/// <summary>
		/// Whether the dependencies of the event's conditions hold (and, when asked, its return time
		/// has passed); setting the context keeps the results in its variables.
		/// </summary>
		public bool CheckEventStartingConditions(out IReadOnlyDictionary<string, object> results, bool withLog, bool checkReturnTime, bool setContext)
		{
			bool canStart = this.ConditionManager.CheckConditions(this.HubAsset.ConditionDescriptionsReadOnly, this.HubAsset.Data.Dependencies, this, out results)
				&& (!checkReturnTime || this.ReturnInTicksCount == 0);
			if (setContext)
				foreach (var result in results)
					this.ContextVariables[result.Key] = result.Value;
			if (withLog)
				Debug.Log($"Event [{this.GetContextId()}] starting conditions: {canStart}");
			return canStart;
		}

		/// <summary>
		/// What the hub is: a starting or mini event, and the derelicts that hold it.
		/// </summary>
		public static string SettingsDetailsDescription(PCDataHubsTuple hub, PCBuildingManager buildingManager)
		{
			int derelicts = buildingManager.GetState().GetAllDerelictsWithEvent(hub.ID).Count;
			return (hub.StartingEvent ? " [start]" : "") + (hub.MiniEvent ? " [mini]" : "") + (derelicts > 0 ? $" [derelicts: {derelicts}]" : "");
		}
	}
}
