using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace IXRANEX
{
    /// <summary>
    /// Turns the roots of a game into JSON and fills them again from it, with Unity's rules, less the
    /// [Inject] members that injection fills again. A Unity object saved twice comes back as one
    /// object, an asset of the database comes back as that asset, and an object whose type is marked
    /// [JsonIgnoreSerialization] is saved as null.
    /// </summary>
    [CreateAssetMenu(menuName = "IXRANEX/Serialization/Manager", fileName = "VMSerializationManager")]
    public class VMSerializationManager : VMScriptableObject
    {
        [Inject] private DiContainer Container;
        [Inject] private VMSerializationAssetDatabase AssetDatabase;

        public string Serialize(VMSerializableScriptableObject[] roots)
        {
            var writer = new StringWriter();
            this.CreateSerializer().Serialize(writer, roots);
            return writer.ToString();
        }

        /// <summary>
        /// Fills each saved root into the object that getRoot gives for its type.
        /// </summary>
        public void Populate(string json, Func<Type, VMSerializableScriptableObject> getRoot)
        {
            JsonSerializer serializer = this.CreateSerializer();
            foreach (JObject saved in JArray.Parse(json))
            {
                VMSerializableScriptableObject root = getRoot(Type.GetType((string)saved["$type"], true));
                using (JsonReader reader = saved.CreateReader())
                {
                    serializer.Populate(reader, root);
                }
            }
        }

        private JsonSerializer CreateSerializer()
        {
            return JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new ContractResolver(this.Container),
                ReferenceResolverProvider = () => new ReferenceResolver(this.AssetDatabase),
                TypeNameHandling = TypeNameHandling.Auto,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                Formatting = Formatting.Indented,
            });
        }

        private class ContractResolver : UnityContractResolver
        {
            private readonly DiContainer Container;

            public ContractResolver(DiContainer container)
            {
                this.Container = container;
            }

            /// <summary>
            /// The runtime's own types (tuples) keep their public members; a Unity object keeps its name.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.Assembly == typeof(object).Assembly)
                {
                    return objectType.GetMembers(BindingFlags.Instance | BindingFlags.Public).Where(m => m is FieldInfo || m is PropertyInfo).ToList();
                }

                List<MemberInfo> members = base.GetSerializableMembers(objectType);
                members.RemoveAll(m => m.GetCustomAttribute<InjectAttribute>() != null);
                if (typeof(Object).IsAssignableFrom(objectType))
                {
                    members.Insert(0, typeof(Object).GetProperty(nameof(Object.name)));
                }

                return members;
            }

            /// <summary>
            /// Unity objects are saved once and referenced after; a ScriptableObject is made again
            /// through the container, which injects it.
            /// </summary>
            protected override JsonContract CreateContract(Type objectType)
            {
                JsonContract contract = base.CreateContract(objectType);
                if (objectType.GetCustomAttribute<JsonIgnoreSerializationAttribute>() != null)
                {
                    contract.Converter = new IgnoredConverter();
                }
                else if (typeof(Object).IsAssignableFrom(objectType))
                {
                    contract.IsReference = true;
                    if (typeof(ScriptableObject).IsAssignableFrom(objectType))
                    {
                        contract.DefaultCreator = () => this.Container.Instantiate(objectType);
                    }
                }

                return contract;
            }
        }

        private class IgnoredConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => true;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteNull();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                reader.Skip();
                return null;
            }
        }

        /// <summary>
        /// An asset of the database is referred to by its name, any other object by a number given
        /// where it is first saved.
        /// </summary>
        private class ReferenceResolver : IReferenceResolver
        {
            private readonly VMSerializationAssetDatabase AssetDatabase;
            private readonly Dictionary<string, object> Objects = new Dictionary<string, object>();
            private readonly Dictionary<object, string> References = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);

            public ReferenceResolver(VMSerializationAssetDatabase assetDatabase)
            {
                this.AssetDatabase = assetDatabase;
            }

            public object ResolveReference(object context, string reference)
            {
                return this.Objects.TryGetValue(reference, out object value) ? value : this.AssetDatabase.Get(reference);
            }

            public string GetReference(object context, object value)
            {
                string name = this.AssetDatabase.GetName(value);
                if (name != null)
                {
                    return name;
                }

                if (!this.References.TryGetValue(value, out string reference))
                {
                    reference = "#" + this.References.Count;
                    this.AddReference(context, reference, value);
                }

                return reference;
            }

            public void AddReference(object context, string reference, object value)
            {
                this.Objects[reference] = value;
                this.References[value] = reference;
            }

            public bool IsReferenced(object context, object value)
            {
                return this.AssetDatabase.GetName(value) != null || this.References.ContainsKey(value);
            }
        }
    }
}
