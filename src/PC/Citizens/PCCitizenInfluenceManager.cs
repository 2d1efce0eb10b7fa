namespace PC.Citizens
{
    /// <summary>
    /// The citizens' influence, reached through the game manager.
    /// </summary>
    public class PCCitizenInfluenceManager : VMScriptableObject
    {
    }
}
