/*
 * Shows one citizen's row in the disease debug view: its ID, health need value, disease source and
 * a status colour. SetCitizen stores the citizen, sets the name label and refreshes. Only while
 * the object is active in the hierarchy does it subscribe RefreshStatus to the health need change
 * and citizen state change events. OnDisable unsubscribes and drops the citizen.
 */
namespace PC.UI
{
	using PC.Citizens;
	using Sirenix.OdinInspector;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
	using VM;
	using Zenject;

	public class PCGameDebugDiseasCitizenEntryView : SerializedMonoBehaviour
	{
		public PCCitizen Citizen { get; private set; }

		[SerializeField] private TMP_Text CitizenNameLabel;
		[SerializeField] private TMP_Text DiseasInfoLabel;
		[SerializeField] private TMP_Text SourceLabel;
		[SerializeField] private Image Status;

		[Inject] private PCCitizenManager CitizenManager;

		public void SetCitizen(PCCitizen citizen)
		{
			this.Citizen = citizen;

			if (this.Citizen)
				this.CitizenNameLabel.SetText($"[{this.Citizen.ID}] Citizen");
			else
				this.CitizenNameLabel.SetText($"No Citizen!");

			if (!this.Citizen)
				return;

			this.RefreshStatus();

			// If the row is inactive when the citizen is set, no events are hooked, so the status
			// stays as first drawn.
			if (this.gameObject.activeInHierarchy)
			{
				this.Citizen.NeedManager.GetHealthNeed().EventNonSerializedOnNeedValueChanged += this.RefreshStatus;
				this.Citizen.EventNonSerializedCitizenStateChanged += this.RefreshStatus;
			}
		}

		public void FocusCitizen()
		{
			PCGameDebugLogisticRequestsController.FocusCitizen(this.Citizen);
		}

		private void RefreshStatus()
		{
			var healthNeed = this.Citizen.NeedManager.GetHealthNeed().Value;
			this.DiseasInfoLabel.SetText($"Health Need: {healthNeed}");
			this.SourceLabel.SetText(this.Citizen.CitizenDiseaseManager.DiseaseSource);
			// The statuses are checked in order and the first match wins. A citizen with both
			// Disease_0 and Disease_2 shows magenta, and one with none shows green.
			if (this.Citizen.HasStatus("Disease_0"))
			{
				this.Status.color = Color.magenta;
				return;
			}

			if (this.Citizen.HasStatus("Disease_1"))
			{
				this.Status.color = Color.yellow;
				return;
			}

			if (this.Citizen.HasStatus("Disease_2"))
			{
				this.Status.color = Color.red;
				return;
			}

			this.Status.color = Color.green;
		}

		private void OnDisable()
		{
			if (this.Citizen == null)
				return;
			
			// The Unity truth checks skip unsubscribing when the citizen or its need manager has
			// been destroyed, but the reference is still cleared below.
			if (this.Citizen && this.Citizen.NeedManager)
			{
				this.Citizen.NeedManager.GetHealthNeed().EventNonSerializedOnNeedValueChanged -= this.RefreshStatus;
				this.Citizen.EventNonSerializedCitizenStateChanged -= this.RefreshStatus;
			}

			this.Citizen = null;
		}
	}
}
