/*
 * Zenject installer asset for the save/load gym. It registers the gym manager under its
 * serialization and game-manager interfaces and queues the other serialized assets. It then binds
 * a serialization controller and the generic factory used to create runtime scriptable objects,
 * and finally announces the manager as root.
 */
using System;
using PC;
using UnityEngine;
using Zenject;

namespace IXRANEX.Gyms.SaveLoad
{
    [CreateAssetMenu(menuName = "IXRANEX/Gyms/SaveLoad/Installer", fileName = "VMSaveLoadGymInstaller")]
    public class VMSaveLoadGymInstaller : VMObservableScriptableObjectInstaller
    {
        [SerializeField] private VMSerializationManager SerializationManager;
        [SerializeField] private VMSaveLoadSettings SaveLoadSettings;
        [SerializeField] private VMSerializationAssetDatabase AssetDatabase;
        [SerializeField] private VMSaveLoadGymManager SaveLoadGymManager;
        [SerializeField] private VMSaveLoadAssetManager AssetManager;
        
        public override void InstallBindings()
        {
            this.QueueInstance<VMSaveLoadGymManager, ISerializableRootsProvider>(this.SaveLoadGymManager);
            this.BindInterfaceToInstance<VMSaveLoadGymManager, IGameManager>(this.SaveLoadGymManager);
    
            this.QueueInstance<VMSerializationManager>(this.SerializationManager);
            this.QueueInstance<VMSaveLoadSettings>(this.SaveLoadSettings);
            this.QueueInstance<VMSerializationAssetDatabase>(this.AssetDatabase);
            this.QueueInstance<VMSaveLoadAssetManager>(this.AssetManager);
    
            // IfNotBound leaves an existing binding for this type in place instead of adding a
            // second one.
            this.Container.BindInstance(this.AssetDatabase).IfNotBound();
                
            // AsSingle makes the container create one new GameObject carrying this component and
            // share it with every consumer.
            this.Container.Bind<VMSerializationController>()
                .FromNewComponentOnNewGameObject()
                .AsSingle();
            
            // The factory takes four arguments, a Type, a bool, a Type and an object, and routes
            // each Create call to CreateScriptableObject.
            this.Container.BindFactory<Type, bool, Type, object, VMSerializableScriptableObject, VMSerializableScriptableObject.VMGenericFactory>()
                .FromMethod(this.CreateScriptableObject<VMSerializableScriptableObject>);
            this.VMSetRoot?.Invoke(this.SaveLoadGymManager);
        }
        
    }
}
