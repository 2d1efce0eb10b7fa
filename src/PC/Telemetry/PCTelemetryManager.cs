using UnityEngine;

namespace PC
{
    /// <summary>
    /// The manager of the game's telemetry; the path-finding gym's installer only holds it.
    /// </summary>
    [CreateAssetMenu(fileName = "PCTelemetryManager", menuName = "PC/Managers/TelemetryManager")]
    public class PCTelemetryManager : VMScriptableObject
    {
    }
}
