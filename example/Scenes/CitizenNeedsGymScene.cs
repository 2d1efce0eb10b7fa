// The host's part: scene PCCitizenNeedsGym, built as its scene file would build it.
using PC;
using PC.Citizens.Needs;
using UnityEngine;
using Zenject;

namespace Example
{
    public static class CitizenNeedsGymScene
    {
        public static Scene Build(Host host)
        {
            Scene scene = Engine.BeginScene("PCCitizenNeedsGym");
            var context = Example.Build.Add<SceneContext>("SceneContext");
            context.ScriptableObjectInstallers.Add(host.Assets.Load<PCCitizenNeedsGymInstaller>("PCCitizenNeedsGymInstaller"));
            Example.Build.Add<PCGameController>("GameController");
            return scene;
        }
    }
}
