using UnityEngine;

namespace PC.Scenarios
{
    /// <summary>
    /// The manager of the game's scenarios; the path-finding gym's installer only holds it.
    /// </summary>
    [CreateAssetMenu(fileName = "PCScenarioManager", menuName = "PC/Managers/ScenarioManager")]
    public class PCScenarioManager : VMScriptableObject
    {
    }
}
