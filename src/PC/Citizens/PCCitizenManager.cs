namespace PC.Citizens
{
    /// <summary>
    /// The citizens of the game, reached through the game manager.
    /// </summary>
    public class PCCitizenManager : VMScriptableObject
    {
    }
}
