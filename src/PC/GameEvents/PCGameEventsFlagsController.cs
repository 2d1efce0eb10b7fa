namespace PC.GameEvents
{
    /// <summary>
    /// The flags that game events set, reached through the game manager.
    /// </summary>
    public class PCGameEventsFlagsController : VMScriptableObject
    {
    }
}
