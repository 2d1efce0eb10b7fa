using System;

namespace IXRANEX
{
    /// <summary>
    /// Holds the runtime objects that a save starts from, one per type.
    /// </summary>
    public interface ISerializableRootsProvider
    {
        VMSerializableScriptableObject GetRoot(Type type);
        VMSerializableScriptableObject[] GetRoots();
    }
}
