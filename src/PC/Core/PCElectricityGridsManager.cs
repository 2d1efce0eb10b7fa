namespace PC
{
    /// <summary>
    /// The electricity grids, reached through the game manager.
    /// </summary>
    public class PCElectricityGridsManager : VMScriptableObject
    {
    }
}
