namespace PC
{
    /// <summary>
    /// A manager that mods can change, listed by the game manager.
    /// </summary>
    public interface IModableManager
    {
    }
}
