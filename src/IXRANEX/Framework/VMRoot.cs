namespace IXRANEX
{
    /// <summary>
    /// The root of a scene's object tree, handed on by its installer through VMSetRoot.
    /// </summary>
    public class VMRoot : VMSerializableScriptableObject
    {
    }
}
