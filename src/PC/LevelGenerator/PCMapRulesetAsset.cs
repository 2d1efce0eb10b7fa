namespace PC.LevelGenerator
{
    /// <summary>
    /// The rules of a generated map, which a game manager reports when the game was generated.
    /// </summary>
    public class PCMapRulesetAsset : VMScriptableObject
    {
    }
}
