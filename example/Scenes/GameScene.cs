// The host's part: the running game's scene, which the panels' scenes are loaded over.
using PC;
using PC.Logistics;
using PC.TerrainGrid;
using UnityEngine;
using Zenject;

namespace Example
{
    public static class GameScene
    {
        /// <summary>The contract name of the game's SceneContext, a panel's SceneContext's parent.</summary>
        public const string Contract = "Game";

        /// <summary>Builds the game's scene and starts it: its first frame starts the game.</summary>
        public static void Start(Host host)
        {
            Scene scene = Engine.BeginScene("PCGame");
            var context = Example.Build.Add<SceneContext>("SceneContext");
            context.ScriptableObjectInstallers.Add(host.Assets.Load<PCGameInstaller>("PCGameInstaller"));
            context.ContractNames.Add(Contract);
            Example.Build.Add<PCGameController>("GameController");
            Example.Build.Add<PCTerrainGridController>("TerrainGrid").gameObject.AddComponent<PCPathFinding>();
            Engine.StartScene(scene);
            Engine.RunFrame();
        }
    }
}
