/*
 * Picks an activity and a fulfilment for a citizen in the needs gym. It first gathers the
 * activities that every need reports, groups them by the activity tuple's Item4 and pairs each
 * activity with its fulfilment data, each flagged false. Run gathers only while the dictionary is
 * empty, then walks the groups from the highest key and completes with an execute command for the
 * first flagged fulfilment, or fails. Nothing in this class sets a flag to true, so a choice
 * succeeds only after another caller sets one in FulfilmentsByActivity. Clear empties both
 * collections, so the next Run gathers again.
 */
namespace PC.Citizens.Needs
{
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using VM;
	using static PCDataNeedsWorkplaceSheetTuple;

	public class PCCitizenNeedsGymChooseActivityCommand : PCCitizenNeedsChooseActivityCommand
	{
		/// <summary>
		/// Maps each possible activity to its fulfilments. The bool is the pick flag that
		/// ChooseActivityAndFulfilment reads, and the first entry set to true is taken.
		/// </summary>
		public Dictionary<ActivityThresholdTuple, List<VMTuple<PCDataActivitiesFulfillmentsTuple, bool>>> FulfilmentsByActivity = new Dictionary<ActivityThresholdTuple, List<VMTuple<PCDataActivitiesFulfillmentsTuple, bool>>>();
		/// <summary>
		/// Possible activities grouped by Item4 of the activity tuple, highest key first. It stays
		/// null until the first find step.
		/// </summary>
		public List<IGrouping<int, (ActivityThresholdTuple, PCCitizenNeedInstance)>> PossibleActivitiesByWeight;

		public void FindPossibleActivitiesAndFulfillments()
		{
			var possibleActivities = new List<(ActivityThresholdTuple, PCCitizenNeedInstance)>();
			foreach (var need in this.NeedsManager.Needs)
				need.AddPossibleActivitiesToList(possibleActivities, need);

			// Order by need priorities
			PossibleActivitiesByWeight = possibleActivities.GroupBy(a => a.Item1.Item4).OrderByDescending(a => a.Key).ToList();

			// The dictionary is rebuilt on every find step. Dictionary.Add throws if two needs report
			// the same activity tuple.
			FulfilmentsByActivity.Clear();
			foreach (var possibleActivity in possibleActivities)
			{
				FulfilmentsByActivity.Add(possibleActivity.Item1, new List<VMTuple<PCDataActivitiesFulfillmentsTuple, bool>>());

				// If the activity ID is missing from the data state, the activity keeps an empty
				// list, so it can never be chosen.
				if (this.NeedsDataManager.GetState().ActivitiesByID.TryGetValue(
					possibleActivity.Item1.Item3,
					out var activity))
				{
					foreach (var fulfillmentInstance in activity.FulfillmentInstances)
						FulfilmentsByActivity[possibleActivity.Item1].Add(new VMTuple<PCDataActivitiesFulfillmentsTuple, bool>(fulfillmentInstance.Data, false));
				}
				else
					Debug.LogError($"{nameof(PCCitizenNeedsGymChooseActivityCommand)}.FindPossibleActivitiesAndFullfilments: cannot find activity data for [{possibleActivity.Item1.Item3}]");
			}
		}

		/// <summary>
		/// The lists are built only while they are empty, so a choice uses the flags set since the
		/// last find step.
		/// </summary>
		public override void Run()
		{
			if (this.FulfilmentsByActivity.Count == 0)
				this.FindPossibleActivitiesAndFulfillments();
			this.ChooseActivityAndFulfilment();
		}

		public void ChooseActivityAndFulfilment()
		{
			// Example: with groups keyed 3 and 1, a flagged fulfilment under key 1 is used only if
			// no activity in group 3 has one.
			foreach (var activityGroup in this.PossibleActivitiesByWeight)
			{
				foreach (var activity in activityGroup.AsEnumerable())
				{
					if (this.FulfilmentsByActivity.TryGetValue(activity.Item1, out var fulfillments))
					{
						foreach (var fulfillment in fulfillments)
						{
							if (fulfillment.Item2)
							{
								Debug.Log($"{nameof(PCCitizenNeedsGymChooseActivityCommand)}.{nameof(ChooseActivityAndFulfilment)}: Completed [{activity.Item1.Item3}][{fulfillment.Item1.ID}]");
								// Returning here means only the first flagged fulfilment found
								// produces a command.
								this.InvokeCompletedEvent(this.CreateActivityExecuteCommand(activity.Item1, fulfillment.Item1));
								return;
							}
						}
					}
				}
			}

			Debug.Log($"{nameof(PCCitizenNeedsGymChooseActivityCommand)}.{nameof(ChooseActivityAndFulfilment)}: Failed");
			// Reached when no activity has a flagged fulfilment, including when there are no
			// possible activities at all.
			this.InvokeFailedEvent(null);
		}

		private PCCitizenNeedsGymActivityExecuteCommand CreateActivityExecuteCommand(
			ActivityThresholdTuple activity,
			PCDataActivitiesFulfillmentsTuple fulfilment)
		{
			var command = this.GenericFactory.Create<PCCitizenNeedsGymActivityExecuteCommand>(this);
			// Both lookups use the indexer, so they throw if either ID is missing from the data
			// state at this point. The need manager's owner becomes the command's last argument.
			command.Initialize(this.NeedsDataManager.GetState().ActivitiesByID[activity.Item3], this.NeedsDataManager.GetState().ActivitiesFulfillmentsByID[fulfilment.ID], null, this.NeedsManager.Owner);
			return command;
		}

		public override void Clear()
		{
			base.Clear();

			// Null-conditional because the grouping list does not exist before the first find
			// step.
			this.PossibleActivitiesByWeight?.Clear();
			this.FulfilmentsByActivity.Clear();
		}
	}
}
