/*
 * Picks the highest-weighted activity that a citizen's needs currently offer. It then reports an
 * execute command built on that activity's first fulfilment.
 */
namespace PC.Citizens.Needs
{
	using System.Collections.Generic;
	using System.Linq;
	using static PCDataNeedsWorkplaceSheetTuple;

	/// <summary>
	/// The game's choice: the heaviest activity that the needs offer, carried out by its first
	/// fulfilment.
	/// </summary>
	public class PCCitizenNeedsGameChooseActivityCommand : PCCitizenNeedsChooseActivityCommand
	{
		/// <summary>
		/// NeedsManager must be set first, as PCCitizenNeedManager.Initialize does.
		/// </summary>
		public override void Run()
		{
			var possibleActivities = new List<(ActivityThresholdTuple, PCCitizenNeedInstance)>();
			foreach (var need in this.NeedsManager.Needs)
				need.AddPossibleActivitiesToList(possibleActivities, need);

			// The sort is stable, so equal weights keep the order of the needs. An unknown
			// activity ID, or an activity without fulfilments, is skipped, and the next weight
			// down is tried.
			foreach (var possibleActivity in possibleActivities.OrderByDescending(a => a.Item1.Item4))
			{
				if (this.NeedsDataManager.GetState().ActivitiesByID.TryGetValue(possibleActivity.Item1.Item3, out var activity)
					&& activity.FulfillmentInstances.Count > 0)
				{
					var command = this.GenericFactory.Create<PCCitizenNeedsGameActivityExecuteCommand>(this);
					command.Initialize(activity, activity.FulfillmentInstances[0]);
					this.InvokeCompletedEvent(command);
					return;
				}
			}

			// This is reached only when no offer qualifies; the failure carries a null reason.
			this.InvokeFailedEvent(null);
		}
	}
}
