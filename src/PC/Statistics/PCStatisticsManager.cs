namespace PC.Statistics
{
    /// <summary>
    /// The game's statistics, reached through the game manager.
    /// </summary>
    public class PCStatisticsManager : VMScriptableObject
    {
    }
}
