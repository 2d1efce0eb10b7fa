/*
 * Binds factories and shared services for the gym's dependency-injection container. It binds a
 * generic scriptable-object factory, a MonoBehaviour factory and a resource-set factory, and
 * queues the Defaults and time manager assets as instances.
 */
using System;
using PC.Logistics;
using PC.Scenarios;
using UnityEngine;
using VM;
using Zenject;

namespace PC.PathFindingGym
{
    [CreateAssetMenu(fileName = "PCPathFindingGymInstaller", menuName = "PC/Tests/Gyms/PCPathFindingGym/Installer")]
    public class PCPathFindingGymInstaller : VMObservableScriptableObjectInstaller
    {
        [SerializeField]
        private PCDefaults Defaults;

        [SerializeField]
        private PCTimeManager TimeManager;

        [SerializeField]
        private PCLogisticManager LogisticManager;

        [SerializeField]
        private PCResourceManager ResourceManager;

        [SerializeField]
        private PCScenarioManager ScenarioManager;

        [SerializeField]
        private PCTelemetryManager TelemetryManager;

        public override void InstallBindings()
        {
            // Creation through VMGenericFactory, which the controller receives by injection, is
            // routed to CreateScriptableObject with the five bound arguments.
            Container
                .BindFactory<Type, bool, Type, object, VMSerializableScriptableObject, VMSerializableScriptableObject.VMGenericFactory>()
                .FromMethod(CreateScriptableObject<VMSerializableScriptableObject>);
            Container
                .BindFactory<MonoBehaviour, GenericMonoFactory>();
            Container
                .BindFactory<PCResourceSet, PCResourceSet.Factory>()
                .FromNew();
            this.QueueInstance<PCDefaults>(Defaults);
            // The time manager is exposed under ITimeManager, which is the type the path capsule
            // injects.
            this.QueueInstance<PCTimeManager, ITimeManager>(TimeManager);
        }
    }
}
