/*
 * Applies a gym fulfillment to a citizen's needs and exposes the command members the activity
 * system reads. Initialize stores the activity, fulfillment, target building and executor. Execute
 * then walks the fulfillment's list of need changes and adjusts each matching need on the citizen
 * passed in. Dispose destroys the command object immediately.
 */
using UnityEngine;
using PC.Citizens;
using IXRANEX;
namespace PC.Citizens.Needs
{
    public class PCCitizenNeedsGymActivityExecuteCommand : VMSerializableScriptableObject, ICitizenNeedActivityExecuteCommand
    {
        [SerializeField] private PCCitizenFulfillmentInstance FulfillmentInstance;
        [SerializeField] private PCStructureInstance ActivityTargetBuilding;
        [field: SerializeField] public PCCitizenActivityInstance ActivityInstance { get; set; }
        [field: SerializeField] public event System.Action EventActivityCompleted;
        [field: SerializeField] public event System.Action EventActivityInterrupted;
        [field: SerializeField] public bool IsLocked { get; set; }
        [field: SerializeField] public bool IsCompleted { get; private set; }

        /// <summary>
        /// Stores references only and does no validation; Execute later reads
        /// FulfillmentInstance.Data, so Initialize has to run before it.
        /// </summary>
        public void Initialize(PCCitizenActivityInstance activityInstance, PCCitizenFulfillmentInstance fulfillmentInstance, PCStructureInstance activityTargetBuilding, PCCitizen executor)
        {
            ActivityInstance = activityInstance;
            FulfillmentInstance = fulfillmentInstance;
            ActivityTargetBuilding = activityTargetBuilding;
            GetExecutor = executor;
        }
        /// <summary>
        /// Each NeedsChange entry pairs a need ID (Item1) with a base change (Item2). IDs the
        /// executor's NeedManager does not have are skipped. For a found need, the new value comes
        /// from the executor's tribe for this fulfillment ID and that base change, plus amount when
        /// the need is positive or minus amount when it is not.
        /// </summary>
        public void Execute(PCCitizen executor)
        {
            Debug.Log("PCCitizenNeedsGymActivityExecuteCommand.Execute: [" + FulfillmentInstance.Data.ID + "]");
            var amount = 0;
            foreach (var need in FulfillmentInstance.Data.NeedsChange)
            {
                if (executor.NeedManager.TryGetNeedInstanceByID(need.Item1, out var needInstance))
                {
                    needInstance.ChangeValue(executor.Tribe.GetTribeFulfillmentNeedChangeValue(FulfillmentInstance.Data.ID, need.Item2) + (needInstance.Data.IsPositive ? amount : -amount));
                }
            }
        }
        public void HandlePhaseChange(string phaseName)
        {
            Debug.Log("PCCitizenNeedsGymActivityExecuteCommand.HandlePhaseChange[" + phaseName + "]");
        }
        public PCCitizenFulfillmentInstance GetFulfillmentInstance => FulfillmentInstance;
        /// <summary>
        /// Callers always get null here.
        /// </summary>
        public PCStructureContentUsageSlots RelatedUsageSlots => null;
        public void OverrideUsageSlots(PCStructureContentUsageSlots slots)
        {
        }
        public PCCitizen GetExecutor { get; private set; }
        /// <summary>
        /// DestroyImmediate removes the object at once, so no member may be used after Dispose.
        /// </summary>
        public void Dispose()
        {
            VMScriptableObject.DestroyImmediate(this);
        }
        public void Interrupt()
        {
        }
    }
}
