/*
 * Tests that run the "SaveLoadGym" scene through text commands and check saving, loading and
 * serializing of runtime archetypes and instances. Each test gets its own temporary save folder,
 * set in the constructor and deleted on disposal, and Unity log messages are recorded so that the
 * tests can check for errors. Scene members are read back by path through the host's Resolve and
 * cast to the expected type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRANEX;
using IXRANEX.Gyms.SaveLoad;
using UnityEngine;
using Xunit;
using Zenject;

namespace Tests
{
    /// <summary>
    /// Test fixture with four object slots and a Zenject-injected field, so the serializer's
    /// handling of shared references, assets, ignored types and injected fields can be checked.
    /// </summary>
    public class Holder : VMSerializableScriptableObject
    {
        public VMScriptableObject First, Second, Asset, Ignored;
        [Inject] public VMSaveLoadAssetManager Injected;
    }

    /// <summary>
    /// The attribute is expected to make the serializer leave any field holding this type null
    /// after a round trip.
    /// </summary>
    [JsonIgnoreSerialization]
    public class IgnoredObject : VMScriptableObject
    {
    }

    public class SaveLoadGymTests : IDisposable
    {
        private const string Archetypes = "VMSaveLoadAssetManager.RuntimeState.Id2AssetRuntimeArchtypes";
        /// <summary>
        /// A new GUID folder per test instance keeps save files from different tests apart, and
        /// Dispose deletes it recursively.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly SceneRun run = new SceneRun("SaveLoadGym");
        private readonly List<(string Message, LogType Type)> logs = new List<(string, LogType)>();

        public SaveLoadGymTests()
        {
            // The save folder is set before any command runs, so every Save writes into this
            // temporary folder.
            run.Run($"set VMSaveLoadSettings.SaveFolder {folder}");
            Application.logMessageReceived += OnLog;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        private void OnLog(string message, string stackTrace, LogType type) => logs.Add((message, type));

        /// <summary>
        /// A resolved value of the wrong type fails with an InvalidCastException.
        /// </summary>
        private T Get<T>(string path) => (T)run.Host.Resolve(path);

        [Fact]
        public void LoadBringsBackTheSavedStateAndDropsWhatCameAfter()
        {
            // Creates two instances of archetype 0 and one of archetype 2, then saves. The doubled
            // braces produce literal JSON braces for the vector.
            run.Run("call VMSaveLoadGymManager.Initialize",
                $"call {Archetypes}[0].CreateInstance", $"call {Archetypes}[0].CreateInstance", $"call {Archetypes}[2].CreateInstance",
                $"set {Archetypes}[0].Instances[1].PropertyPublic hello",
                $"set {Archetypes}[0].Instances[1].Vector {{\"x\":1,\"y\":2.5,\"z\":3}}",
                $"call {Archetypes}[2].Instances[0].SetTuples",
                "call VMSaveLoadGymManager.Save slot1");
            Assert.True(File.Exists(Path.Combine(folder, "slot1.json")));
            // Keeps the dictionary as it was before loading, so the next assertion can show that
            // Load replaced its contents.
            var old = Get<Dictionary<string, VMSaveLoadAssetRuntimeArchtype>>(Archetypes);
            run.Run($"set {Archetypes}[0].Instances[1].PropertyPublic changed", $"call {Archetypes}[1].CreateInstance",
                "call VMSaveLoadGymManager.Load slot1");

            var archetypes = Get<Dictionary<string, VMSaveLoadAssetRuntimeArchtype>>(Archetypes);
            // Unity's bool conversion is false for a destroyed object, so the archetype from
            // before the load must have been destroyed.
            Assert.False(old["0"]);
            Assert.Equal(new[] { "0", "1", "2" }, archetypes.Values.Select(a => a.name));
            // Archetype 1 got its instance only after the save, so it comes back with 0 instances.
            // Archetypes 0 and 2 keep the 2 and 1 they had at save time.
            Assert.Equal(new[] { 2, 0, 1 }, archetypes.Values.Select(a => a.Instances.Count));
            foreach ((string id, VMSaveLoadAssetRuntimeArchtype archetype) in archetypes)
            {
                // Assets must come back as the same loaded objects, not as copies.
                Assert.Same(run.Host.Assets.Load<VMSaveLoadAsset>("VMSaveLoadAsset" + id), archetype.Asset);
                for (int i = 0; i < archetype.Instances.Count; i++)
                {
                    Assert.Equal(i.ToString(), archetype.Instances[i].name);
                    Assert.Equal(id, archetype.Instances[i].InternalReference.Value);
                    // Each instance's private back-reference and its injected manager must point
                    // to the live objects again.
                    Assert.Same(archetype, Get<object>($"{Archetypes}[{id}].Instances[{i}].PrivateSerializedReference"));
                    Assert.Same(Get<object>("VMSaveLoadAssetManager"), Get<object>($"{Archetypes}[{id}].Instances[{i}].AssetManager"));
                }
            }
            VMSaveLoadAssetRuntimeInstance first = archetypes["0"].Instances[0], changed = archetypes["0"].Instances[1], tuples = archetypes["2"].Instances[0];
            Assert.Equal("hello", changed.PropertyPublic);
            Assert.Equal(new Vector3(1, 2.5f, 3), changed.Vector);
            // The tuple's item must point to the restored instance itself, not to a copy.
            Assert.Same(first, tuples.Tuple.Item1);
            Assert.Same(first, tuples.TupleList.Single().Item1);
            Assert.Equal(Tuple.Create("test", 7), tuples.SimpleTypeTuple);
            Assert.Equal(("test2", 8), tuples.SystemTuple);
        }

        [Fact]
        public void SerializerSharesReferencesKeepsAssetsAndLeavesOutIgnoredTypesAndInjectedFields()
        {
            var manager = Get<VMSaveLoadAssetManager>("VMSaveLoadAssetManager");
            var saved = ScriptableObject.CreateInstance<Holder>();
            saved.First = saved.Second = ScriptableObject.CreateInstance<Holder>();
            saved.Asset = Get<VMSaveLoadAsset>("VMSaveLoadAsset1");
            saved.Ignored = ScriptableObject.CreateInstance<IgnoredObject>();
            saved.Injected = manager;
            var serializer = Get<VMSerializationManager>("VMSerializationManager");
            var loaded = ScriptableObject.CreateInstance<Holder>();
            // The factory supplies the prepared holder for Holder and returns null for every other
            // type.
            serializer.Populate(serializer.Serialize(new VMSerializableScriptableObject[] { saved }), type => type == typeof(Holder) ? loaded : null);

            Assert.Same(loaded.First, loaded.Second);
            Assert.NotSame(saved.First, loaded.First);
            // The nested holder is expected to get the manager injected. The factory-supplied
            // top-level holder, checked below, is expected to keep Injected null.
            Assert.Same(manager, ((Holder)loaded.First).Injected);
            Assert.Same(saved.Asset, loaded.Asset);
            Assert.Null(loaded.Ignored);
            Assert.Null(loaded.Injected);
        }

        [Fact]
        public void LoadingAMissingSaveLogsAnErrorAndLeavesAnEmptyState()
        {
            run.Run("call VMSaveLoadGymManager.Initialize", "call VMSaveLoadGymManager.Load nothing");

            Assert.Contains(logs, l => l.Type == LogType.Error && l.Message.Contains("nothing"));
            // The missing slot must be reported as an error that names it, not as an exception.
            Assert.DoesNotContain(logs, l => l.Type == LogType.Exception);
            var archetypes = Get<Dictionary<string, VMSaveLoadAssetRuntimeArchtype>>(Archetypes);
            Assert.Empty(archetypes);
            // The runtime state object must still be alive, so a failed load leaves an empty but
            // usable state.
            Assert.True(Get<VMSaveLoadAssetManagerRuntimeState>("VMSaveLoadAssetManager.RuntimeState"));
        }
    }
}
