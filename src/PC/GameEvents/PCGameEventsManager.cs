namespace PC.GameEvents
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
	/// The game's events: makes an instance of each hub, counts down their return times and lets its
	/// selection controllers activate the starting events, on each tick.
	/// </summary>
	[CreateAssetMenu(fileName = "PCGameEventsManager", menuName = "PC/Managers/GameEventsManager")]
	public class PCGameEventsManager : PCManagerWithState<PCGameEventsManagerState>, ITimeClient
	{
		[Inject] private PCTimeManager TimeManager;

		[field: SerializeField] public PCGameEventHubAssetSet HubAssetSet { get; private set; }
		[SerializeField] private List<PCAbstractGameEventsSelectionController> SelectionControllers = new List<PCAbstractGameEventsSelectionController>();
		[SerializeField] private PCGameEventsLagsController LagsController;

		public void Initialize()
		{
			foreach (var hub in this.HubAssetSet.GetAssets())
			{
				var eventInstance = this.GenericFactory.Create<PCGameEventInstance>(this.State, hub.Data.ID);
				eventInstance.HubAsset = hub;
				this.State.Events.Add(eventInstance);
			}

			this.State.EventsSelectionControllers.AddRange(this.SelectionControllers);
			this.State.LagsController = this.LagsController;
			this.TimeManager.RegisterClient(this, 1);
		}

		public void OnTick(int tickFrequency)
		{
			this.State.LagsController.ChecksThisTick = 0;
			foreach (var eventInstance in this.State.Events.Where(e => e.ReturnInTicksCount > 0))
				eventInstance.ReturnInTicksCount--;
			foreach (var controller in this.State.EventsSelectionControllers)
				controller.OnTick(this.State, this.TimeManager.GameCurrentTick);
		}
	}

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
			if (eventInstance == null || !eventInstance.CheckEventStartingConditions(out variables, true, false, true))
				return false;
			this.ActivateEvent(eventInstance);
			return true;
		}

		public void ActivateEvent(PCGameEventInstance eventInstance)
		{
			eventInstance.ReturnInTicksCount = eventInstance.HubAsset.Data.ReturnTicks;
			Debug.Log($"Event [{eventInstance.GetContextId()}] activated: {eventInstance.HubAsset.Data.EventHeaderLocalizationKey.GetTranslationFromId()}");
		}
	}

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

	[Serializable]
	public class PCDataHubsTuple
	{
		public string ID;
		public bool StartingEvent;
		public bool MiniEvent;
		public string Dependencies;
		public string EventHeaderLocalizationKey;
		public int ReturnTicks;
	}

	public class PCGameEventHubAsset : PCAssetWithConditions<PCDataHubsTuple> { }

	/// <summary>
	/// The hubs' assets; Data is the sheet of their rows.
	/// </summary>
	public class PCGameEventHubAssetSet : PCAssetSet<PCGameEventHubAsset>
	{
		public PCDataHubs Data => new PCDataHubs { dataArray = this.GetAssets().Select(hub => hub.Data).ToArray() };
	}

	public class PCDataHubs
	{
		public PCDataHubsTuple[] dataArray;
	}

	/// <summary>
	/// Spreads the events' condition checks over the ticks, so many events don't slow a tick down.
	/// </summary>
	[Serializable]
	public class PCGameEventsLagsController
	{
		public int MaxChecksPerTick = 1;
		public int ChecksThisTick;

		public bool TryStartCheck()
		{
			if (this.ChecksThisTick >= this.MaxChecksPerTick)
				return false;
			this.ChecksThisTick++;
			return true;
		}

		public string DebugString() => $"Lags: {this.ChecksThisTick}/{this.MaxChecksPerTick} event checks this tick";
	}

	/// <summary>
	/// Activates one of its events now and then. A loop starts EventRerollTime ticks after the last
	/// one ended; its check starts after a random delay in EventsStartCheckDelay, checks the
	/// candidates as the lags controller lets it, then activates one of those available.
	/// </summary>
	public abstract class PCAbstractGameEventsSelectionController : VMScriptableObject
	{
		[field: SerializeField] public int EventRerollTime { get; private set; }
		[field: SerializeField] public Vector2Int EventsStartCheckDelay { get; private set; }
		[field: SerializeField] public bool CheckLoopActive { get; private set; }
		[field: SerializeField] public int TickToStartCheck { get; private set; }
		[field: SerializeField] public int CheckLoopOffset { get; private set; }
		[SerializeField] private List<PCGameEventInstance> ToCheck = new List<PCGameEventInstance>();
		[SerializeField] private List<PCGameEventInstance> Available = new List<PCGameEventInstance>();
		[SerializeField] private bool Checking;

		protected abstract bool IsCandidate(PCDataHubsTuple hub);

		public bool IsEventWithIdAvailable(string id) => this.Available.Exists(e => e.GetContextId() == id);

		public bool IsCheckingEvents() => this.Checking;

		public void OnTick(PCGameEventsManagerState state, int tick)
		{
			if (this.Checking)
			{
				while (this.ToCheck.Count > 0 && state.LagsController.TryStartCheck())
				{
					var candidate = this.ToCheck[0];
					this.ToCheck.RemoveAt(0);
					if (candidate.CheckEventStartingConditions(out _, false, true, true))
						this.Available.Add(candidate);
				}
				if (this.ToCheck.Count > 0)
					return;
				if (this.Available.Count > 0)
				{
					var chosen = this.Available[Random.Range(0, this.Available.Count)];
					this.Available.Remove(chosen);
					state.ActivateEvent(chosen);
				}
				this.Checking = this.CheckLoopActive = false;
				this.CheckLoopOffset = tick;
			}
			else if (this.CheckLoopActive)
			{
				if (tick < this.TickToStartCheck)
					return;
				this.Checking = true;
				this.Available.Clear();
				this.ToCheck.AddRange(state.Events.Where(e => this.IsCandidate(e.HubAsset.Data)));
			}
			else if (tick - this.CheckLoopOffset >= this.EventRerollTime)
			{
				this.CheckLoopActive = true;
				this.TickToStartCheck = tick + Random.Range(this.EventsStartCheckDelay.x, this.EventsStartCheckDelay.y + 1);
			}
		}
	}

	public class PCGameEventsSelectionController : PCAbstractGameEventsSelectionController
	{
		protected override bool IsCandidate(PCDataHubsTuple hub) => hub.StartingEvent && !hub.MiniEvent;
	}

	public class PCGameMiniEventsSelectionController : PCAbstractGameEventsSelectionController
	{
		protected override bool IsCandidate(PCDataHubsTuple hub) => hub.StartingEvent && hub.MiniEvent;
	}
}
