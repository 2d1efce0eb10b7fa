namespace PC
{
    /// <summary>
    /// The daily logs, reached through the game manager.
    /// </summary>
    public class PCDailyLogsManager : VMScriptableObject
    {
    }
}
