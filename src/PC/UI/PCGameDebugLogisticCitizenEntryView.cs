/*
 * Shows one citizen as a debug list entry: an ID label and a status swatch colored by
 * CalculatePriority. SetCitizen stores the citizen and paints the swatch once. Only while the
 * object is active in the hierarchy does it also hook the need manager's status and lock events,
 * so the swatch repaints when either changes. OnDisable detaches those handlers and clears the
 * citizen.
 */
using PC.Citizens;
using Sirenix.OdinInspector;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PC.UI
{
	public class PCGameDebugLogisticCitizenEntryView : SerializedMonoBehaviour
	{
		public PCCitizen Citizen { get; private set; }

		[SerializeField] private TMP_Text CitizenText;
		[SerializeField] private Image Status;

		public void SetCitizen(PCCitizen citizen)
		{
			Citizen = citizen;
			CitizenText.SetText("[" + Citizen.ID + "] Citizen");

			RefreshStatus();

			// An inactive entry gets no handlers, so its swatch keeps the color painted above
			// until SetCitizen runs again while active.
			if (gameObject.activeInHierarchy)
			{
				Citizen.NeedManager.EventNonSerializedActivityExecutionStatusChanged += RefreshStatus;
				Citizen.NeedManager.EventNonSerializedLockChanged += RefreshStatus;
			}
		}

		public void FocusCitizen()
		{
			PCGameDebugLogisticRequestsController.FocusCitizen(Citizen);
		}

		private void RefreshStatus()
		{
			CalculatePriority(Citizen, out Color priorityColor);

			Status.color = priorityColor;
		}

		/// <summary>
		/// Ranks the citizen's current execution command, and the first matching case wins: locked
		/// is 5 red, in workplace is 4 orange, citizen not among the slot's active users is 3
		/// yellow, interruptable activity is 2 green, and anything else is 1 cyan. A locked citizen
		/// who is at work still gets 5.
		/// </summary>
		public static int CalculatePriority(PCCitizen citizen, out Color color)
		{
			int result = 0;
			color = Color.black;

			// Any missing link in this chain, such as a citizen with no current command, returns 0
			// and black.
			if (citizen == null
			|| citizen.NeedManager == null
			|| citizen.NeedManager.CurrentExecutionCommand == null
			|| citizen.NeedManager.CurrentExecutionCommand.RelatedUsageSlots == null)
			{
				return result;
			}

			if (citizen.NeedManager.CurrentExecutionCommand.IsLocked)
			{
				result = 5;
				color = new Color(1f, 0f, 0f);
			}
			else if (citizen.IsInWorkplace())
			{
				result = 4;
				color = new Color(1f, 0.5f, 0f);
			}
			else if (citizen.NeedManager.CurrentExecutionCommand.RelatedUsageSlots != null
			&& !citizen.NeedManager.CurrentExecutionCommand.RelatedUsageSlots.ActiveUsers.Contains(citizen))
			{
				result = 3;
				color = Color.yellow;
			}
			else if (citizen.NeedManager.CurrentExecutionCommand.ActivityInstance != null
			&& citizen.NeedManager.CurrentExecutionCommand.ActivityInstance.Asset.Data.Type == PCDataCitizenActivitiesTuple.EType.Interruptable)
			{
				result = 2;
				color = Color.green;
			}
			else
			{
				result = 1;
				color = Color.cyan;
			}

			return result;
		}

		private void OnDisable()
		{
			if (Citizen == null)
				return;

			if (Citizen && Citizen.NeedManager)
			{
				Citizen.NeedManager.EventNonSerializedActivityExecutionStatusChanged -= RefreshStatus;
				Citizen.NeedManager.EventNonSerializedLockChanged -= RefreshStatus;
			}
			Citizen = null;
		}
	}
}
