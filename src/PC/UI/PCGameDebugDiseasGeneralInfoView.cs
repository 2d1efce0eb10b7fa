/*
 * Writes a one-label disease summary for all citizens: the total count, counts per disease status
 * and the resources derived from them. Refresh runs on enable, on each citizen creation and on
 * each sick-citizen change, and the handlers are removed on disable.
 */
namespace PC.UI
{
	using PC.Citizens;
	using Sirenix.OdinInspector;
	using TMPro;
	using UnityEngine;
	using VM;
	using Zenject;

	public class PCGameDebugDiseasGeneralInfoView : SerializedMonoBehaviour
	{
		[Inject] private PCCitizenManager CitizenManager;

		[SerializeField] private TMP_Text TextLabel;

		private void Refresh()
		{
			int hiddenDiseased = 0;
			int seriouslyDiseased = 0;
			int severeDiseased = 0;
			int healthNeedLow = 0;
			var citizens = this.CitizenManager.GetState().Citizens;
			foreach (var citizen in citizens)
			{
				// Counts citizens whose health need value is above 50. A value of exactly 50 is
				// not counted.
				if (citizen.NeedManager.GetHealthNeed().Value > 50)
					healthNeedLow++;
				
				// Each status is counted separately, so a citizen with several statuses adds to
				// several counts.
				hiddenDiseased += citizen.HasStatus("Disease_0") ? 1 : 0;
				seriouslyDiseased += citizen.HasStatus("Disease_1") ? 1 : 0;
				severeDiseased += citizen.HasStatus("Disease_2") ? 1 : 0;
			}

			string debugText =
					 $"Citizens:" +
					 $"  All({this.CitizenManager.GetState().Citizens.Count})" +
					 $"  Hidden({hiddenDiseased})".AddColor(Color.magenta) +
					 $"  Serious({seriouslyDiseased})".AddColor(Color.yellow) +
					 $"  Severe({severeDiseased})".AddColor(Color.red);

			debugText += "\n- - -\n";
			// Example: with 2 hidden, 1 serious, 0 severe and 4 citizens above 50, it shows 3
			// hospital slots and 7 medications.
			debugText += $"NEEDED: hospital slots:{hiddenDiseased + seriouslyDiseased + severeDiseased}     Medications:{hiddenDiseased + seriouslyDiseased + severeDiseased + healthNeedLow}";

			this.TextLabel.SetText(debugText);
		}

		private void OnCitizenCreated(PCCitizen citizen) { this.Refresh(); }
		
		private void OnEnable()
		{
			this.CitizenManager.GetState().EventNonSerializedCitizenCreated += this.OnCitizenCreated;
			this.CitizenManager.GetState().EventSickCitizenChanged += this.Refresh;

			this.Refresh();
		}

		private void OnDisable()
		{
			this.CitizenManager.GetState().EventNonSerializedCitizenCreated -= this.OnCitizenCreated;
			this.CitizenManager.GetState().EventSickCitizenChanged -= this.Refresh;
		}
	}
}
