namespace PC.Citizens
{
	using UnityEngine;
	using Zenject;

	/// <summary>
	/// A citizen's disease, which follows its health need: hidden above 50 (low health), serious
	/// above 70, severe above 90. Its source is the fulfilment that the citizen fell sick at.
	/// </summary>
	public class PCCitizenDiseaseManager : VMSerializableScriptableObject
	{
		[Inject] private PCCitizenManager CitizenManager;

		[SerializeField] private PCCitizen Citizen;
		[SerializeField] private int Stage = -1;
		[field: SerializeField] public string DiseaseSource { get; private set; } = "";

		public void Initialize(PCCitizen citizen)
		{
			this.Citizen = citizen;
			var health = citizen.NeedManager.GetHealthNeed();
			if (health == null)
				return;
			health.EventNonSerializedOnNeedValueChanged += this.OnHealthChanged;
			this.OnHealthChanged();
		}

		private void OnHealthChanged()
		{
			float health = this.Citizen.NeedManager.GetHealthNeed().Value;
			int stage = health > 90 ? 2 : health > 70 ? 1 : health > 50 ? 0 : -1;
			if (stage == this.Stage)
				return;
			if (stage < 0)
				this.DiseaseSource = "";
			else if (this.Stage < 0)
				this.DiseaseSource = this.Citizen.NeedManager.CurrentExecutionCommand?.GetFulfillmentInstance.Data.ID ?? "";
			this.Stage = stage;
			for (int i = 0; i < 3; i++)
				this.Citizen.SetStatus("Disease_" + i, i == stage);
			this.CitizenManager.GetState().InvokeSickCitizenChanged();
		}
	}
}
