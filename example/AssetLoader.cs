// The host's part: plays Unity's asset loading. Each asset is Data/<name>.json, read with Unity's
// serialization rules (public fields, [SerializeField] members and marked auto-properties); a
// reference to another asset is its name, an inline object is a sub-asset, a sprite is a blank
// placeholder with the given name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRANEX;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Each named asset is read once and cached, so later loads and by-name references return the
    /// same object.
    /// </summary>
    public class AssetLoader
    {
        private readonly string[] folders;
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private readonly JsonSerializer serializer;

        public AssetLoader(string dataFolder = null)
        {
            // The given folder, when not null, is searched before the Data folder beside the
            // program, and the first folder holding the file wins.
            folders = new[] { dataFolder, Path.Combine(AppContext.BaseDirectory, "Data") }.Where(f => f != null).ToArray();
            // Replace makes JSON values overwrite a member's initial value, so a list the
            // constructor already filled is not added to.
            serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new UnityContractResolver(),
                Converters = { new ReferenceConverter(this) },
                ObjectCreationHandling = ObjectCreationHandling.Replace,
            });
            // Routes Resources loads to this instance; a later AssetLoader replaces the route.
            Resources.Loader = (type, path) => Load(type, path);
        }

        public IEnumerable<Object> Loaded => loaded.Values;
        public T Load<T>(string name) where T : Object => (T)Load(typeof(T), name);

        public Object Load(Type type, string name)
        {
            // The cache is keyed by name only, so a hit returns the earlier object whatever type
            // is asked for now.
            if (loaded.TryGetValue(name, out Object asset)) return asset;
            // Sprites need no file: a new blank one with that name is cached and returned.
            if (type == typeof(Sprite)) return loaded[name] = new Sprite { name = name };
            string path = folders.Select(f => Path.Combine(f, name + ".json")).FirstOrDefault(File.Exists)
                ?? throw new FileNotFoundException($"No asset {name}.json in {string.Join(", ", folders)}");
            return Read(type, JObject.Parse(File.ReadAllText(path)), name);
        }

        private Object Read(Type type, JObject json, string name)
        {
            // A "$type" entry overrides the requested type, and an unknown type name throws.
            if (json["$type"] != null) type = Type.GetType((string)json["$type"], true);
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = (string)json["name"] ?? name;
            // The asset is cached before its members are filled, so a reference back to its own
            // name, directly or through a cycle, gets this object instead of reading the file
            // again. Inline sub-assets pass a null name and are not cached.
            if (name != null) loaded[name] = asset;
            using (JsonReader reader = json.CreateReader()) serializer.Populate(reader, asset);
            // Awake and then OnEnable are sent only after all members are filled.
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

            /// <summary>
            /// A string is the name of another asset, an object is an inline sub-asset read in
            /// place, and null stays null.
            /// </summary>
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
}
