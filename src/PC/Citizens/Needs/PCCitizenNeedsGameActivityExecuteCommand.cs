/*
 * Initialize must set the activity and fulfilment before Execute, because each tick reads the
 * fulfilment's slots, duration and need changes; Execute registers the command for every tick, and
 * the need manager waits for IsCompleted before choosing again.
 */
namespace PC.Citizens.Needs
{
	using UnityEngine;
	using Zenject;

	/// <summary>
	/// The game's activity: the citizen reaches the fulfilment's slots at the next tick, stays among
	/// their users for the fulfilment's duration in ticks, then the fulfilment changes its needs by
	/// the tribe's values. A locked activity waits.
	/// </summary>
	public class PCCitizenNeedsGameActivityExecuteCommand : VMSerializableScriptableObject, ICitizenNeedActivityExecuteCommand, ITimeClient
	{
		[Inject] private ITimeManager TimeManager;

		[SerializeField] private PCCitizen Executor;
		/// <summary>
		/// Counts only unlocked ticks since Execute and is never reset.
		/// </summary>
		[SerializeField] private int Ticks;
		[field: SerializeField] public PCCitizenActivityInstance ActivityInstance { get; private set; }
		[field: SerializeField] public PCCitizenFulfillmentInstance GetFulfillmentInstance { get; private set; }
		[field: SerializeField] public bool IsLocked { get; set; }
		[field: SerializeField] public bool IsCompleted { get; private set; }

		public PCStructureContentUsageSlots RelatedUsageSlots => this.GetFulfillmentInstance.UsageSlots;

		public void Initialize(PCCitizenActivityInstance activity, PCCitizenFulfillmentInstance fulfillment)
		{
			this.ActivityInstance = activity;
			this.GetFulfillmentInstance = fulfillment;
		}

		public void Execute(PCCitizen executor)
		{
			this.Executor = executor;
			this.TimeManager.RegisterClient(this, 1);
		}

		public void OnTick(int tickFrequency)
		{
			if (this.IsLocked)
				return;
			// With Duration 3, tick 1 adds the citizen, ticks 2 and 3 return, and tick 4 applies
			// the changes.
			if (++this.Ticks == 1)
			{
				this.RelatedUsageSlots.ActiveUsers.Add(this.Executor);
			}
			else if (this.Ticks > this.GetFulfillmentInstance.Data.Duration)
			{
				foreach (var change in this.GetFulfillmentInstance.Data.NeedsChange)
				{
					// A change whose need ID the citizen lacks is skipped; the others are scaled
					// by the tribe's multiplier.
					if (this.Executor.NeedManager.TryGetNeedInstanceByID(change.Item1, out var need))
						need.ChangeValue(this.Executor.Tribe.GetTribeFulfillmentNeedChangeValue(this.GetFulfillmentInstance.Data.ID, change.Item2));
				}
				this.RelatedUsageSlots.ActiveUsers.Remove(this.Executor);
				this.IsCompleted = true;
				this.TimeManager.UnregisterClient(this);
			}
			else
			{
				return;
			}

			// Only joining and finishing notify the need manager, since waiting ticks return
			// earlier.
			this.Executor.NeedManager.OnActivityExecutionStatusChanged();
		}
	}
}
