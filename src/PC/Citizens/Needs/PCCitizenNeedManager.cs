namespace PC.Citizens.Needs
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Zenject;
	using static PCDataNeedsWorkplaceSheetTuple;

	/// <summary>
	/// A citizen's needs. Whenever the citizen has no activity going on, or its activity is done and
	/// not locked, its choose command picks one, and the chosen activity is executed at once.
	/// </summary>
	public class PCCitizenNeedManager : VMSerializableScriptableObject, ITimeClient
	{
		[Inject] private PCCitizenNeedsDataManager NeedsDataManager;
		[Inject] private ITimeManager TimeManager;
		[Inject] private PCCitizenNeedsChooseActivityCommand ChooseActivityCommand;

		[field: SerializeField] public PCCitizen Owner { get; private set; }
		[field: SerializeField] public List<PCCitizenNeedInstance> Needs { get; private set; } = new List<PCCitizenNeedInstance>();
		[field: SerializeField] public ICitizenNeedActivityExecuteCommand CurrentExecutionCommand { get; private set; }

		public event Action EventNonSerializedActivityExecutionStatusChanged;
		public event Action EventNonSerializedLockChanged;

		public void Initialize(PCCitizen owner)
		{
			this.Owner = owner;
			foreach (var need in this.NeedsDataManager.Needs)
				this.Needs.Add(new PCCitizenNeedInstance(need));

			this.ChooseActivityCommand.NeedsManager = this;
			this.ChooseActivityCommand.EventCompleted += this.OnActivityChosen;
			this.TimeManager.RegisterClient(this, 1);
			this.ChooseActivityIfIdle();
		}

		public bool TryGetNeedInstanceByID(string id, out PCCitizenNeedInstance need)
		{
			need = this.Needs.Find(n => n.Data.ID == id);
			return need != null;
		}

		public PCCitizenNeedInstance GetHealthNeed() => this.Needs.Find(n => n.Data.ID == "health");

		/// <summary>
		/// Locks or unlocks the current activity; a locked one is kept.
		/// </summary>
		public void SetLock(bool locked)
		{
			if (this.CurrentExecutionCommand == null)
				return;
			this.CurrentExecutionCommand.IsLocked = locked;
			this.EventNonSerializedLockChanged?.Invoke();
		}

		public void OnActivityExecutionStatusChanged() => this.EventNonSerializedActivityExecutionStatusChanged?.Invoke();

		public void OnTick(int tickFrequency) => this.ChooseActivityIfIdle();

		public void Dispose() => this.TimeManager.UnregisterClient(this);

		private void ChooseActivityIfIdle()
		{
			if (this.CurrentExecutionCommand == null || this.CurrentExecutionCommand.IsCompleted && !this.CurrentExecutionCommand.IsLocked)
				this.ChooseActivityCommand.Run();
		}

		private void OnActivityChosen(ICitizenNeedActivityExecuteCommand command)
		{
			this.CurrentExecutionCommand = command;
			command.Execute(this.Owner);
			this.OnActivityExecutionStatusChanged();
		}
	}

	/// <summary>
	/// A need of a citizen and its current value.
	/// </summary>
	[Serializable]
	public class PCCitizenNeedInstance
	{
		[field: SerializeField] public PCDataNeedsWorkplaceSheetTuple Data { get; private set; }
		[field: SerializeField] public float Value { get; private set; }

		public PCCitizenNeedInstance(PCDataNeedsWorkplaceSheetTuple data)
		{
			this.Data = data;
			this.Value = data.Value;
		}

		public event Action EventNonSerializedOnNeedValueChanged;

		public void ChangeValue(float change)
		{
			this.Value += change;
			this.EventNonSerializedOnNeedValueChanged?.Invoke();
		}

		/// <summary>
		/// Adds, paired with the given need, each activity threshold whose range (Item1 to Item2)
		/// holds this need's value.
		/// </summary>
		public void AddPossibleActivitiesToList(List<(ActivityThresholdTuple, PCCitizenNeedInstance)> list, PCCitizenNeedInstance need)
		{
			foreach (var threshold in this.Data.ActivityThresholds)
			{
				if (this.Value >= threshold.Item1 && this.Value <= threshold.Item2)
					list.Add((threshold, need));
			}
		}
	}

	/// <summary>
	/// An activity and the fulfilments that can carry it out.
	/// </summary>
	[Serializable]
	public class PCCitizenActivityInstance
	{
		[field: SerializeField] public PCCitizenActivityAsset Asset { get; private set; }
		[field: SerializeField] public List<PCCitizenFulfillmentInstance> FulfillmentInstances { get; private set; }

		public PCCitizenActivityInstance(PCCitizenActivityAsset asset, List<PCCitizenFulfillmentInstance> fulfillmentInstances)
		{
			this.Asset = asset;
			this.FulfillmentInstances = fulfillmentInstances;
		}
	}

	/// <summary>
	/// A fulfilment and the slots of the place where citizens carry it out.
	/// </summary>
	[Serializable]
	public class PCCitizenFulfillmentInstance
	{
		[field: SerializeField] public PCDataActivitiesFulfillmentsTuple Data { get; private set; }
		public PCStructureContentUsageSlots UsageSlots { get; } = new PCStructureContentUsageSlots();

		public PCCitizenFulfillmentInstance(PCDataActivitiesFulfillmentsTuple data)
		{
			this.Data = data;
		}
	}
}
