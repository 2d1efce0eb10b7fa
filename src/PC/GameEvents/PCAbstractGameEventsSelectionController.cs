/*
 * Runs a loop on each tick: idle until EventRerollTime ticks have passed since CheckLoopOffset,
 * then waiting for TickToStartCheck, then checking queued candidates before choosing one at
 * random. All controllers of the manager share the state's lags controller, so one controller's
 * checks use up the per-tick budget of those after it.
 */
namespace PC.GameEvents
{
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using Random = UnityEngine.Random;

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
		/// <summary>
		/// The tick at which the last loop ended; the next loop is counted from it.
		/// </summary>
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
				// Each check takes one slot of the lags controller: with MaxChecksPerTick 1 and
				// five candidates, checking spans five ticks.
				while (this.ToCheck.Count > 0 && state.LagsController.TryStartCheck())
				{
					var candidate = this.ToCheck[0];
					this.ToCheck.RemoveAt(0);
					// Checks without a log, with the return time, and keeps the results in the
					// event's context variables.
					if (candidate.CheckEventStartingConditions(out _, false, true, true))
						this.Available.Add(candidate);
				}
				// Candidates are still left for later ticks, so nothing is chosen yet.
				if (this.ToCheck.Count > 0)
					return;
				if (this.Available.Count > 0)
				{
					var chosen = this.Available[Random.Range(0, this.Available.Count)];
					this.Available.Remove(chosen);
					state.ActivateEvent(chosen);
				}
				// The loop ends even when nothing was available, so a full EventRerollTime passes
				// before the next one.
				this.Checking = this.CheckLoopActive = false;
				this.CheckLoopOffset = tick;
			}
			else if (this.CheckLoopActive)
			{
				if (tick < this.TickToStartCheck)
					return;
				this.Checking = true;
				this.Available.Clear();
				// The return time is checked per candidate, so events still waiting to return are
				// queued too and then fail their check.
				this.ToCheck.AddRange(state.Events.Where(e => this.IsCandidate(e.HubAsset.Data)));
			}
			else if (tick - this.CheckLoopOffset >= this.EventRerollTime)
			{
				this.CheckLoopActive = true;
				// Integer Random.Range excludes its upper bound, hence the +1: a delay of (2, 5)
				// gives 2 to 5 ticks.
				this.TickToStartCheck = tick + Random.Range(this.EventsStartCheckDelay.x, this.EventsStartCheckDelay.y + 1);
			}
		}
	}
}
