using Sirenix.OdinInspector;

namespace IXRANEX
{
    /// <summary>
    /// Base of the game's assets and runtime objects.
    /// </summary>
    public class VMScriptableObject : SerializedScriptableObject
    {
    }
}
