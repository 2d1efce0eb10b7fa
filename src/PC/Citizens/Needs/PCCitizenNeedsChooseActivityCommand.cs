namespace PC.Citizens.Needs
{
	using System;
	using Zenject;

	/// <summary>
	/// Chooses an activity for the needs of a citizen; it reports the chosen activity's execute
	/// command when it completes, or fails.
	/// </summary>
	public abstract class PCCitizenNeedsChooseActivityCommand : VMSerializableScriptableObject
	{
		[Inject] protected PCCitizenNeedsDataManager NeedsDataManager;

		public PCCitizenNeedManager NeedsManager { get; set; }

		public event Action<ICitizenNeedActivityExecuteCommand> EventCompleted;
		public event Action<string> EventFailed;

		public abstract void Run();

		public virtual void Clear()
		{
		}

		protected void InvokeCompletedEvent(ICitizenNeedActivityExecuteCommand executeCommand) => this.EventCompleted?.Invoke(executeCommand);

		protected void InvokeFailedEvent(string reason) => this.EventFailed?.Invoke(reason);
	}

	/// <summary>
	/// Carries out a chosen activity for a citizen, at the slots of its place.
	/// </summary>
	public interface ICitizenNeedActivityExecuteCommand
	{
		PCCitizenActivityInstance ActivityInstance { get; }
		PCCitizenFulfillmentInstance GetFulfillmentInstance { get; }
		PCStructureContentUsageSlots RelatedUsageSlots { get; }
		bool IsLocked { get; set; }
		bool IsCompleted { get; }
		void Execute(PCCitizen executor);
	}
}
