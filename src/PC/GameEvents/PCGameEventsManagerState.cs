/*
 * Holds the event instances, the selection controllers and their shared lags controller, and
 * activates events.
 */
namespace PC.GameEvents
{
	using System.Collections.Generic;
	using PC.Extensions;
	using UnityEngine;

	public class PCGameEventsManagerState : VMSerializableScriptableObject
	{
		public List<PCGameEventInstance> Events = new List<PCGameEventInstance>();
		public List<PCAbstractGameEventsSelectionController> EventsSelectionControllers = new List<PCAbstractGameEventsSelectionController>();
		public PCGameEventsLagsController LagsController;

		public PCGameEventInstance GetEventByID(string id) => this.Events.Find(e => e.GetContextId() == id);

		/// <summary>
		/// Activates the event if its conditions hold, whatever its return time.
		/// </summary>
		public bool TryForceEventActivation(PCGameEventInstance eventInstance, out IReadOnlyDictionary<string, object> variables)
		{
			variables = null;
			// This check logs, ignores the return time and stores the results in the event's
			// context; variables stays null for a null instance.
			if (eventInstance == null || !eventInstance.CheckEventStartingConditions(out variables, true, false, true))
				return false;
			this.ActivateEvent(eventInstance);
			return true;
		}

		public void ActivateEvent(PCGameEventInstance eventInstance)
		{
			// Activation only restarts the return countdown: with ReturnTicks 10, the event can be
			// selected again 10 ticks later.
			eventInstance.ReturnInTicksCount = eventInstance.HubAsset.Data.ReturnTicks;
			Debug.Log($"Event [{eventInstance.GetContextId()}] activated: {eventInstance.HubAsset.Data.EventHeaderLocalizationKey.GetTranslationFromId()}");
		}
	}
}
