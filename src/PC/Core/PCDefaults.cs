using System;
using UnityEngine;

namespace PC
{
    /// <summary>
    /// The game's tuning values, loaded from Data/PCDefaults.json.
    /// </summary>
    [CreateAssetMenu(fileName = "PCDefaults", menuName = "PC/Defaults")]
    public class PCDefaults : VMScriptableObject
    {
        /// <summary>
        /// Seconds that one tick lasts.
        /// </summary>
        [field: SerializeField]
        public float BaseTickFrequency { get; private set; } = 0.1f;

        /// <summary>
        /// Ticks that one logistic tick lasts.
        /// </summary>
        [field: SerializeField]
        public int BaseTicksPerLogisticTick { get; private set; } = 5;

        /// <summary>
        /// Path cost that a logistic carrier covers in one logistic tick.
        /// </summary>
        [field: SerializeField]
        public int LogisticPointsPerLogisticTick { get; private set; } = 1;

        [field: SerializeField]
        public PCDataDefaultsTuple Data { get; private set; } = new PCDataDefaultsTuple();

        /// <summary>
        /// The tick of the first regular quest check.
        /// </summary>
        public int FirstQuestHardCheckTicks() => (int)Math.Round(this.Data.FirstQuestHardCheckTime / this.BaseTickFrequency);
    }

    /// <summary>
    /// The quest checks' times: the first regular check's in seconds, the others in ticks.
    /// </summary>
    [Serializable]
    public class PCDataDefaultsTuple
    {
        public float FirstQuestHardCheckTime;
        public int StandardQuestCheckTime;
        public int FirstLeaderLawsQuestCheckTime;
        public int StandardLeaderLawsQuestCheckTime;
        public int FirstLeaderNeedsQuestCheckTime;
        public int StandardLeaderNeedsQuestCheckTime;
    }
}
