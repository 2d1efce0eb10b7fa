using System;

namespace IXRANEX
{
    /// <summary>
    /// Marks a type whose objects are never saved: the serializer writes them as null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class JsonIgnoreSerializationAttribute : Attribute
    {
    }
}
