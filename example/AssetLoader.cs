// The host's part: plays Unity's asset loading. Each asset is Data/<name>.json, read with Unity's
// serialization rules (public fields, [SerializeField] members and marked auto-properties); a
// reference to another asset is its name, an inline object is a sub-asset, a sprite is a blank
// placeholder with the given name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    public class AssetLoader
    {
        private readonly string[] folders;
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private readonly JsonSerializer serializer;

        public AssetLoader(string dataFolder = null)
        {
            folders = new[] { dataFolder, Path.Combine(AppContext.BaseDirectory, "Data") }.Where(f => f != null).ToArray();
            serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new UnityContractResolver(),
                Converters = { new ReferenceConverter(this) },
                ObjectCreationHandling = ObjectCreationHandling.Replace,
            });
            Resources.Loader = (type, path) => Load(type, path);
        }

        public IEnumerable<Object> Loaded => loaded.Values;
        public T Load<T>(string name) where T : Object => (T)Load(typeof(T), name);

        public Object Load(Type type, string name)
        {
            if (loaded.TryGetValue(name, out Object asset)) return asset;
            if (type == typeof(Sprite)) return loaded[name] = new Sprite { name = name };
            string path = folders.Select(f => Path.Combine(f, name + ".json")).FirstOrDefault(File.Exists)
                ?? throw new FileNotFoundException($"No asset {name}.json in {string.Join(", ", folders)}");
            return Read(type, JObject.Parse(File.ReadAllText(path)), name);
        }

        private Object Read(Type type, JObject json, string name)
        {
            if (json["$type"] != null) type = Type.GetType((string)json["$type"], true);
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = (string)json["name"] ?? name;
            if (name != null) loaded[name] = asset;
            using (JsonReader reader = json.CreateReader()) serializer.Populate(reader, asset);
            Engine.Send(asset, "Awake");
            Engine.Send(asset, "OnEnable");
            return asset;
        }

        private class ReferenceConverter : JsonConverter
        {
            private readonly AssetLoader loader;
            public ReferenceConverter(AssetLoader loader) => this.loader = loader;
            public override bool CanWrite => false;
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s) => throw new NotSupportedException();

            public override object ReadJson(JsonReader reader, Type objectType, object existing, JsonSerializer s)
            {
                JToken token = JToken.Load(reader);
                return token.Type switch
                {
                    JTokenType.Null => null,
                    JTokenType.String => loader.Load(objectType, (string)token),
                    _ => loader.Read(objectType, (JObject)token, null),
                };
            }
        }
    }

    /// <summary>What Unity and Odin serialize: public fields, [SerializeField] fields (an auto-property's under
    /// the property's name), [SerializeField] properties, and members marked [JsonProperty]; no delegates.</summary>
    public class UnityContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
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
            property.Readable = property.Writable = true;
            if (member.Name.StartsWith("<")) property.PropertyName = member.Name.Substring(1, member.Name.IndexOf('>') - 1);
            return property;
        }
    }
}
