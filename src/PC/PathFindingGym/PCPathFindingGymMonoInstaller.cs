/*
 * Binds the scene's path-finding component, path list controller and gym controller as single
 * instances, so injected fields of those types in capsules, paths and points resolve to these
 * objects.
 */
using UnityEngine;
using Zenject;

namespace PC.PathFindingGym
{
    public class PCPathFindingGymMonoInstaller : MonoInstaller
    {
        [SerializeField]
        private PCPathFindingGymPathFinding PathFinding;

        [SerializeField]
        private PCPathFindingGymPathListController PathController;

        [SerializeField]
        private PCPathFindingGymController GymController;

        public override void InstallBindings()
        {
            Container.BindInstance(GymController).AsSingle();
            Container.BindInstance(PathFinding).AsSingle();
            Container.BindInstance(PathController).AsSingle();
        }
    }
}
