/*
 * Acts as the root object and game manager of the save/load gym. PreInitialize asks the asset
 * manager for a fresh runtime state and registers it in Roots under its concrete type, and GetRoot
 * and GetRoots hand those roots to serialization. GameInitialize then fills that state from the
 * asset list. Save and Load each create a command through the generic factory and run it with
 * callbacks, and Load first clears the old runtime objects and rebuilds the roots. Most remaining
 * game-manager members return fixed values or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using PC;
using PC.Citizens;
using PC.GameEvents;
using PC.LevelGenerator;
using PC.Statistics;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace IXRANEX.Gyms.SaveLoad
{
    [CreateAssetMenu(menuName = "IXRANEX/Gyms/SaveLoad/Manager", fileName = "VMSaveLoadGymManager")]
    public class VMSaveLoadGymManager : VMRoot, IGameManager, ISerializableRootsProvider
    {
        /// <summary>
        /// PreInitialize, GameInitialize and Clear all go through this field, so each of them needs
        /// it set.
        /// </summary>
        [Inject][SerializeField] private VMSaveLoadAssetManager AssetManager;

        /// <summary>
        /// Keyed by concrete runtime type, so there is at most one root per type.
        /// </summary>
        private Dictionary<Type, VMSerializableScriptableObject> Roots = new Dictionary<Type, VMSerializableScriptableObject>(); 

        /// <summary>
        /// Returns null; the gym offers no static instance.
        /// </summary>
        public static IGameManager GetInstance()
        {
            return null;
        }

        public event System.Action EventGameLoaded;
        public event Action EventGameReadyToPlay;
        public event Action EventBeforeGameSaved;
        public event Action EventAfterGameSaved;
        public event Action EventAfterGameSaveCompleted;
        public event Action EventGameOver;
        public event Action StoryComplete;
        public event Action EventGameStarting;
        
        public (VMSerializableScriptableObject, VMSerializableScriptableObject) Tuple;
        
        [SerializeField] private VMGameSaveCommand GameSaveCommand;
        /// <summary>
        /// Keeps the latest load command; JsonProperty lets Json.NET include this private field.
        /// </summary>
        [JsonProperty] private VMGameLoadCommand GameLoadCommand;
        public string TestSerialize = "TestSerialize";

        public Dictionary<string, VMSerializableScriptableObject> Dict = new Dictionary<string, VMSerializableScriptableObject>();

        public List<VMSerializableScriptableObject> List = new List<VMSerializableScriptableObject>();
        public List<(string, VMSerializableScriptableObject)> ListOfTuples = new List<(string, VMSerializableScriptableObject)>();
        
        public Dictionary<VMSerializableScriptableObject, VMSerializableScriptableObject> RefDict = new Dictionary<VMSerializableScriptableObject, VMSerializableScriptableObject>();
        
        public Dictionary<string, Dictionary<string, VMSerializableScriptableObject>> DictInDict = new Dictionary<string, Dictionary<string, VMSerializableScriptableObject>>();
        
        public void Save(string saveName, bool isAutoSave = false, bool isQuickSave = false)
        {
            // A new save command is made on every call and replaces the previous one. Only
            // saveName is passed on, and the command reports back through the two callbacks, which
            // do nothing here.
            this.GameSaveCommand = this.GenericFactory.Create<VMGameSaveCommand>(this);
            this.GameSaveCommand.Run(saveName, this.OnGameSaved, this.OnGameSavedToFile);
        }
        /// <summary>
        /// Fixed answers: the gym reports that it is not saving and can neither save nor load,
        /// whatever the arguments.
        /// </summary>
        public bool IsSaving()
        {
            return false;
        }

        public bool CanSave(bool withLog = false)
        {
            return false;
        }

        public bool CanLoad()
        {
            return false;
        }

        public bool IsSaveExist(string SaveName)
        {
            return false;
        }
        
        public void InvokeGameOver()
        {
            // Raises the event only when something has subscribed.
            this.EventGameOver?.Invoke();
        }
        
        public void InvokeStoryComplete()
        {
            throw new NotImplementedException();
        }

        public void ExitGame(bool gameNotLoaded = false)
        {
        }

        private void OnGameSaved()
        {
        }

        public void LoadMainMenu()
        {
        }

        private void OnGameSavedToFile()
        {
        }

        public void Load(string saveName)
        {
            // Clear comes first, so the previous state, archetypes and instances are destroyed and
            // Roots is emptied before PreInitialize registers a fresh state for the load command.
            // Unlike Initialize, this path does not call GameInitialize.
            this.Clear();
            this.PreInitialize();
            this.GameLoadCommand = this.GenericFactory.Create<VMGameLoadCommand>(this);
            this.GameLoadCommand.Run(saveName, this.OnGameLoaded);
        }

        private void OnGameLoaded()
        {
            Debug.Log("------------------------------------OnGameLoaded----------------------------------");
        }
        
        public void OnMainSceneInitialized()
        {
        }

        public void PreInitialize()
        {
            // Clearing first lets PreInitialize run again, as Initialize after Load would, without
            // Add throwing on the type that is already registered.
            this.Roots.Clear();
            
            VMSaveLoadAssetManagerRuntimeState assetManagerRuntimeState = this.AssetManager.PreInitialize();
            // The key is the runtime type, VMSaveLoadAssetManagerRuntimeState, which GetRoot later
            // looks up.
            this.Roots.Add(assetManagerRuntimeState.GetType(), assetManagerRuntimeState);

            this.AssetManager.SetParent(this);
        }

        public void Initialize()
        {
            // Order matters: GameInitialize writes archetypes into the state that PreInitialize
            // creates, so on a first run the reverse order would dereference a state that does not
            // exist yet.
            this.PreInitialize();
            this.GameInitialize();
        }

        public void GameInitialize()
        {
            this.AssetManager.Initialize();
        }

        public void OnMainSceneDestroyed()
        {
        }

        public void OnApplicationQuit()
        {
        }

        public void AddOnGameInitializedListener(Action listener)
        {
        }

        public void RemoveOnGameInitializedListener(Action listener)
        {
        }

        public void AddOnGameLateInitializedListener(Action listener)
        {
        }

        public void RemoveOnGameLateInitializedListener(Action listener)
        {
        }

        public void AddOnGameStartedListener(Action listener)
        {
        }

        public void RemoveOnGameStartedListener(Action listener)
        {
        }

        public void RemoveOnGameReadyToPlayListenerIfWasInvoked(Action listener)
        {
        }

        public void GameLateInitialize()
        {
        }

        /// <summary>
        /// This method and the next two state queries return true unconditionally.
        /// </summary>
        public bool IsGameInitialized()
        {
            return true;
        }

        public bool IsGameStarted()
        {
            return true;
        }

        public bool IsGameLoadingFromSave()
        {
            return true;
        }

        /// <summary>
        /// Reports no level generator: the out values are null and zero and the result is false.
        /// </summary>
        public bool IsGameByLevelGenerator(out PCMapRulesetAsset mapRulesetAsset, out int seed)
        {
            mapRulesetAsset = null;
            seed = 0;
            return false;
        }

        public bool IsGameDisposing()
        {
            return false;
        }

        public bool HasActiveLoadingScreen()
        {
            return false;
        }

        public bool IsGameReadyToPlay()
        {
            return false;
        }

        public void SetTerrainScene(string terrainScene)
        {
            throw new NotImplementedException();
        }

        public PCGameEventsFlagsController FlagsController()
        {
            return null;
        }

        public PCCitizenInfluenceManager InfluenceManager()
        {
            return null;
        }

        public PCStatisticsManager StatisticsManager()
        {
            return null;
        }

        public PCCitizenManager GetCitizenManager()
        {
            return null;
        }

        public PCElectricityGridsManager ElectricityGridsManager { get; }

        public void StartBlockSaveByElement(object element)
        {
            throw new NotImplementedException();
        }

        public void StopBlockSaveByElement(object element)
        {
            throw new NotImplementedException();
        }
        
        public VMSerializableScriptableObject GetRoot(Type type)
        {
            // Every lookup is logged with the requested type before the root is fetched.
            Debug.Log($"GetRoot:{type}");
            return this.Roots.Get(type);
        }

        public VMSerializableScriptableObject[] GetRoots()
        {
            // Copies the current roots into a new array, so later changes to Roots do not alter
            // the array.
            return this.Roots.Values.ToArray();
        }

        public void Clear()
        {
            // The asset manager destroys its runtime objects before the roots are dropped, and
            // GC.Collect then forces a full collection.
            this.AssetManager.Clear();
            this.Roots.Clear();
            GC.Collect();
        }
        /// <summary>
        /// Constant key for the quick save.
        /// </summary>
        [JetBrains.Annotations.NotNull] public string GetQuickSaveID => "QuickSave";
        public void HandleLoadingError()
        {
            throw new NotImplementedException();
        }

        public List<IModableManager> GetModableManagers()
        {
            // Returns a new empty list on each call.
            return new List<IModableManager>();
        }

        public PCDailyLogsManager DailyLogsManager()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The seed is always zero.
        /// </summary>
        public int GetSeed()
        {
            return 0;
        }
    }
}
