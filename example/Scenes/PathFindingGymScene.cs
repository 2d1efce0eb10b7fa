// The host's part: scene PathFindingGym, built as its scene file would build it. The prefabs (a
// selection button, a route row, a capsule) sit under the inactive root "Prefabs".
using System.Reflection;
using PC;
using PC.PathFindingGym;
using PC.Test;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using B = Example.Build;

namespace Example
{
    public static class PathFindingGymScene
    {
        public static Scene Build(Host host)
        {
            Scene scene = Engine.BeginScene("PathFindingGym");
            var context = B.Add<SceneContext>("SceneContext");
            context.ScriptableObjectInstallers.Add(host.Assets.Load<PCPathFindingGymInstaller>("PCPathFindingGymInstaller"));
            B.Add<PCGameController>("GameController");
            host.Assets.Load<TestManager>("PCTestManager"); // the test time client, for the Inspector's call

            var camera = B.Add<Camera>("MainCamera");
            camera.orthographicSize = 2.7f;
            var map = B.Add<SpriteRenderer>("Map");
            map.sharedMaterial = new Material { name = "PathFindingGymMap" };
            var eventSystem = B.Add<EventSystem>("EventSystem");
            GameObject capsules = B.Object("Capsules");

            GameObject gym = B.Object("Gym");
            var pathFinding = gym.AddComponent<PCPathFindingGymPathFinding>();
            Set(pathFinding, "AStarThreads", 4);
            var controller = gym.AddComponent<PCPathFindingGymController>();
            var list = gym.AddComponent<PCPathFindingGymPathListController>();
            var installer = gym.AddComponent<PCPathFindingGymMonoInstaller>();
            context.Installers.Add(installer);
            Set(installer, "PathFinding", pathFinding, "PathController", list, "GymController", controller);
            Set(controller, "MapRenderer", map, "EventSystem", eventSystem, "GymManager", host.Assets.Load<PCPathFindingGymManager>("PCPathFindingGymManager"),
                "PathFinding", pathFinding, "PathListController", list);
            Set(camera.gameObject.AddComponent<PCPathFindingGymCamera>(), "Camera", camera, "MapTransform", map.transform, "GymController", controller);

            GameObject prefabs = B.Object("Prefabs", null, false);
            var selection = B.Add<Button>("SelectionButton", prefabs);
            Set(selection.gameObject.AddComponent<PCPathFindingGymSelectionButton>(), "Background", selection.gameObject.AddComponent<Image>(),
                "Label", B.Text("Label", selection.gameObject), "Weight", B.Text("Weight", selection.gameObject), "Button", selection);
            var capsule = B.Add<SpriteRenderer>("Capsule", prefabs);
            Set(capsule.gameObject.AddComponent<PCPathFindingGymPathCapsule>(), "Visualization", capsule,
                "DefaultColor", new Color(1, 0.5f, 0), "HighlightColor", Color.red);
            var row = Rect("PathView", prefabs);
            var view = row.gameObject.AddComponent<PCPathFindingGymPathView>();
            Set(view, "FromLabel", B.Text("From", row.gameObject), "DestLabel", B.Text("Dest", row.gameObject),
                "State", B.Text("State", row.gameObject), "Button", row.gameObject.AddComponent<Button>(),
                "Background", row.gameObject.AddComponent<Image>(), "SelectedColor", new Color(0.3f, 0.6f, 1), "MapVisualizationPrefab", capsule.GetComponent<PCPathFindingGymPathCapsule>());
            row.GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f);
            B.Button("RemoveButton", row.gameObject, "Remove", view.Remove);

            GameObject canvas = B.Object("Canvas");
            var panel = B.Add<PCPathFindingGymSelectionPanel>("SelectionPanel", canvas);
            Set(panel, "SelectionButtonAsset", selection.GetComponent<PCPathFindingGymSelectionButton>(), "GymController", controller,
                "ElementsRoot", B.Object("Elements", panel.gameObject).transform);
            var coords = B.Add<PCPathFindingGymCoordsLabel>("Coords", canvas);
            Set(coords, "GymController", controller, "Label", coords.gameObject.AddComponent<TextMeshProUGUI>());
            B.Button("SaveButton", canvas, "Save", controller.Save);
            B.Button("RefreshButton", canvas, "Refresh", controller.Refresh);
            B.Button("ActivateButton", canvas, "Activate", list.Activate);
            var cache = B.Button("CacheButton", canvas, "Paths Cache", list.EnableDisableCache);
            B.Button("GenerateButton", canvas, "Generate random paths", list.GenerateRandomPaths);
            B.Button("RecalculateButton", canvas, "Recalculate", list.RecalculatePaths);
            B.Button("CapsulesButton", canvas, "Show/hide capsules", list.ShowHideCapsules);
            var paths = Rect("PathList", canvas);
            Set(list, "PathFinding", pathFinding, "GymController", controller, "PathView", view, "PathViewsRoot", paths, "MapRenderer", map,
                "CacheLabel", cache.GetComponentInChildren<TextMeshProUGUI>(), "CapsulesRoot", capsules.transform);
            return scene;
        }

        /// <summary>An object with a RectTransform, which it gets before its parent.</summary>
        private static RectTransform Rect(string name, GameObject parent)
        {
            var rect = new GameObject(name).AddComponent<RectTransform>();
            rect.SetParent(parent.transform, false);
            return rect;
        }

        /// <summary>Sets serialized fields (an auto-property's by the property's name), as the scene file holds them.</summary>
        private static void Set(object target, params object[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2)
            {
                string name = (string)pairs[i];
                FieldInfo field = null;
                for (System.Type t = target.GetType(); field == null; t = t.BaseType)
                    field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        ?? t.GetField($"<{name}>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                field.SetValue(target, pairs[i + 1]);
            }
        }
    }
}
