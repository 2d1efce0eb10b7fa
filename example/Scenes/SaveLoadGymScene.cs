// The host's part: scene SaveLoadGym, built as its scene file would build it.
using IXRANEX.Gyms.SaveLoad;
using PC;
using UnityEngine;
using Zenject;

namespace Example
{
    public static class SaveLoadGymScene
    {
        /// <summary>The scene context with the gym's installer, and the game controller.</summary>
        public static Scene Build(Host host)
        {
            Scene scene = Engine.BeginScene("SaveLoadGym");
            var context = Example.Build.Add<SceneContext>("SceneContext");
            context.ScriptableObjectInstallers.Add(host.Assets.Load<VMSaveLoadGymInstaller>("VMSaveLoadGymInstaller"));
            Example.Build.Add<PCGameController>("GameController");
            return scene;
        }
    }
}
