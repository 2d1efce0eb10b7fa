/*
 * Makes Json.NET save and load the same members that Unity serializes. GetSerializableMembers
 * gathers them class by class up the inheritance chain, and CreateProperty opens each one for
 * reading and writing, naming auto-property backing fields after their property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace IXRANEX
{
    /// <summary>What Unity and Odin serialize: public fields, [SerializeField] fields (an auto-property's under
    /// the property's name), [SerializeField] properties, and members marked [JsonProperty]; no delegates.</summary>
    public class UnityContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            // Stops before object and UnityEngine.Object, so neither one's members are saved;
            // DeclaredOnly keeps each level's members from repeating in its subclasses.
            for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                // Inserting at the front puts base-class members before derived ones; within one
                // level, properties end up ahead of fields.
                members.InsertRange(0, t.GetFields(flags).Where(f =>
                    !typeof(Delegate).IsAssignableFrom(f.FieldType) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && f.GetCustomAttribute<JsonIgnoreAttribute>() == null &&
                    (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null || f.GetCustomAttribute<JsonPropertyAttribute>() != null)));
                members.InsertRange(0, t.GetProperties(flags).Where(p => p.GetCustomAttribute<JsonPropertyAttribute>() != null || p.GetCustomAttribute<SerializeField>() != null));
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            // Forced on so that private fields and private setters are still read and written.
            property.Readable = property.Writable = true;
            // In a backing field such as <Data>k__BackingField, '>' is at index 5, so Substring(1,
            // 4) gives Data.
            if (member.Name.StartsWith("<")) property.PropertyName = member.Name.Substring(1, member.Name.IndexOf('>') - 1);
            return property;
        }
    }
}
