using System;

namespace IXRANEX { [AttributeUsage(AttributeTargets.Class)] public class JsonIgnoreSerializationAttribute : Attribute { } }
