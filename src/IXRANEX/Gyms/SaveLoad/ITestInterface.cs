namespace IXRANEX.Gyms.SaveLoad
{
    /// <summary>
    /// An interface that a saved runtime object implements, so that a member typed by it is saved
    /// with the object's own type.
    /// </summary>
    public interface ITestInterface
    {
    }
}
