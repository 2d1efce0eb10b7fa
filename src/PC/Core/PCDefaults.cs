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
    }
}
