/*
 * Shows one logistic request executor: its citizen's ID, its base tile coordinates and a release
 * swatch tied to the citizen's lock state. SetExecutor fills the labels and keeps the swatch
 * current through the need manager's lock event. OnDisable detaches that handler before clearing
 * the executor.
 */
using PC.Logistics;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PC.UI
{
	public class PCGameDebugLogisticExecutorEntryView : SerializedMonoBehaviour
	{
		public PCLogisticRequestExecutor Executor { get; private set; }

		[SerializeField] private TMP_Text Citizen;
		[SerializeField] private TMP_Text BaseCoords;
		[SerializeField] private Image ReleaseStatus;

		public void SetExecutor(PCLogisticRequestExecutor executor)
		{
			Executor = executor;

			if (Executor.Citizen)
			{
				Citizen.SetText("[" + executor.Citizen.ID + "] Citizen");
			}
			else
			{
				Citizen.SetText("No Citizen!");
			}
			
			if (Executor.ExecutorBase)
				PCGameDebugLogisticRequestsController.SetCoordText(Executor.ExecutorBase.LogisticPoint.Tile, BaseCoords);

			RefreshExecutorLockStatus();

			if (Executor.Citizen)
			{
				// Removing the handler before adding it keeps a single handler even when
				// SetExecutor runs repeatedly for the same citizen.
				Executor.Citizen.NeedManager.EventNonSerializedLockChanged -= RefreshExecutorLockStatus;
				Executor.Citizen.NeedManager.EventNonSerializedLockChanged += RefreshExecutorLockStatus;
			}
		}

		private void RefreshExecutorLockStatus()
		{
			// Green means released: the executor and citizen are present and the command is not
			// locked. A null command also counts as green, because the null-conditional yields
			// null, not true.
			ReleaseStatus.color = Executor && Executor.Citizen && Executor.Citizen.NeedManager.CurrentExecutionCommand?.IsLocked != true ? Color.green : Color.red;
		}

		public void FocusCitizen()
		{
			PCGameDebugLogisticRequestsController.FocusExecutor(Executor);
		}

		public void FocusBase()
		{
			if (!Executor || !Executor.ExecutorBase)
				return;

			PCGameDebugLogisticRequestsController.FocusTile(Executor.ExecutorBase.LogisticPoint.Tile, null);
		}

		private void OnDisable()
		{
			if (Executor == null)
				return;

			if (Executor.Citizen)
			{
				Executor.Citizen.NeedManager.EventNonSerializedLockChanged -= RefreshExecutorLockStatus;
			}
			Executor = null;
		}
	}
}
