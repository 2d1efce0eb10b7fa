namespace PC.GameEvents
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using Zenject;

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
}
