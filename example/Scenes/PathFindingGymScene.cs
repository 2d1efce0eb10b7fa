// The host's part: scene PathFindingGym, built as its scene file would build it. The prefabs (a
// selection button, a route row, a capsule) sit under the inactive root "Prefabs".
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
    /// <summary>
    /// Builds the pathfinding gym: the camera, the map and the gym object with the search,
    /// controller and path list, then the inactive prefab templates, then the canvas with its
    /// buttons, wiring each reference by field name.
    /// </summary>
    public static class PathFindingGymScene
    {
        public static Scene Build(Host host)
        {
            // The SceneContext comes from Example.Build.Gym, and the scene returned at the end is
            // that context's scene.
            SceneContext context = B.Gym<PCPathFindingGymInstaller>(host, "PathFindingGym");
            host.Assets.Load<TestManager>("PCTestManager"); // the test time client, for the Inspector's call

            var camera = B.Add<Camera>("MainCamera");
            camera.orthographicSize = 2.7f;
            var map = B.Add<SpriteRenderer>("Map");
            map.sharedMaterial = new Material { name = "PathFindingGymMap" };
            var eventSystem = B.Add<EventSystem>("EventSystem");
            GameObject capsules = B.Object("Capsules");

            GameObject gym = B.Object("Gym");
            var pathFinding = gym.AddComponent<PCPathFindingGymPathFinding>();
            B.Set(pathFinding, "AStarThreads", 4);
            var controller = gym.AddComponent<PCPathFindingGymController>();
            var list = gym.AddComponent<PCPathFindingGymPathListController>();
            var installer = gym.AddComponent<PCPathFindingGymMonoInstaller>();
            // The MonoInstaller joins the context's installers, so the context runs it when it
            // installs.
            context.Installers.Add(installer);
            // Set here takes alternating field names and values, so each call fills several fields
            // of one component.
            B.Set(installer, "PathFinding", pathFinding, "PathController", list, "GymController", controller);
            B.Set(controller, "MapRenderer", map, "EventSystem", eventSystem, "GymManager", host.Assets.Load<PCPathFindingGymManager>("PCPathFindingGymManager"),
                "PathFinding", pathFinding, "PathListController", list);
            B.Set(camera.gameObject.AddComponent<PCPathFindingGymCamera>(), "Camera", camera, "MapTransform", map.transform, "GymController", controller);

            // The third argument, false, makes Prefabs inactive: the templates under it stay
            // hidden while their own activeSelf stays true, so a clone placed under an active
            // parent shows.
            GameObject prefabs = B.Object("Prefabs", null, false);
            var selection = B.Add<Button>("SelectionButton", prefabs);
            B.Set(selection.gameObject.AddComponent<PCPathFindingGymSelectionButton>(), "Background", selection.gameObject.AddComponent<Image>(),
                "Label", B.Text("Label", selection.gameObject), "Weight", B.Text("Weight", selection.gameObject), "Button", selection);
            var capsule = B.Add<SpriteRenderer>("Capsule", prefabs);
            // The capsule's colours: orange (1, 0.5, 0) by default, and red when highlighted.
            B.Set(capsule.gameObject.AddComponent<PCPathFindingGymPathCapsule>(), "Visualization", capsule,
                "DefaultColor", new Color(1, 0.5f, 0), "HighlightColor", Color.red);
            var row = Rect("PathView", prefabs);
            var view = row.gameObject.AddComponent<PCPathFindingGymPathView>();
            B.Set(view, "FromLabel", B.Text("From", row.gameObject), "DestLabel", B.Text("Dest", row.gameObject),
                "State", B.Text("State", row.gameObject), "Button", row.gameObject.AddComponent<Button>(),
                "Background", row.gameObject.AddComponent<Image>(), "SelectedColor", new Color(0.3f, 0.6f, 1), "MapVisualizationPrefab", capsule.GetComponent<PCPathFindingGymPathCapsule>());
            // GetComponent finds the Image added as Background above and tints it dark grey.
            row.GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f);
            B.Button("RemoveButton", row.gameObject, "Remove", view.Remove);

            GameObject canvas = B.Object("Canvas");
            var panel = B.Add<PCPathFindingGymSelectionPanel>("SelectionPanel", canvas);
            B.Set(panel, "SelectionButtonAsset", selection.GetComponent<PCPathFindingGymSelectionButton>(), "GymController", controller,
                "ElementsRoot", B.Object("Elements", panel.gameObject).transform);
            var coords = B.Add<PCPathFindingGymCoordsLabel>("Coords", canvas);
            B.Set(coords, "GymController", controller, "Label", coords.gameObject.AddComponent<TextMeshProUGUI>());
            B.Button("SaveButton", canvas, "Save", controller.Save);
            B.Button("RefreshButton", canvas, "Refresh", controller.Refresh);
            B.Button("ActivateButton", canvas, "Activate", list.Activate);
            // The cache button is kept because its text child, found with GetComponentInChildren,
            // goes to the list as CacheLabel; without a TextMeshProUGUI child, that field would
            // get null.
            var cache = B.Button("CacheButton", canvas, "Paths Cache", list.EnableDisableCache);
            B.Button("GenerateButton", canvas, "Generate random paths", list.GenerateRandomPaths);
            B.Button("RecalculateButton", canvas, "Recalculate", list.RecalculatePaths);
            B.Button("CapsulesButton", canvas, "Show/hide capsules", list.ShowHideCapsules);
            // The path list's container, a RectTransform under the canvas, becomes the list's
            // PathViewsRoot.
            var paths = Rect("PathList", canvas);
            B.Set(list, "PathFinding", pathFinding, "GymController", controller, "PathView", view, "PathViewsRoot", paths, "MapRenderer", map,
                "CacheLabel", cache.GetComponentInChildren<TextMeshProUGUI>(), "CapsulesRoot", capsules.transform);
            // The scene is taken from the context's object, not from Engine.BeginScene as the
            // other scenes do.
            return context.gameObject.scene;
        }

        /// <summary>An object with a RectTransform, which it gets before its parent.</summary>
        private static RectTransform Rect(string name, GameObject parent)
        {
            // AddComponent<RectTransform> on a fresh object turns its Transform into a
            // RectTransform before SetParent runs; false keeps the local position, rotation and
            // scale rather than the world ones.
            var rect = new GameObject(name).AddComponent<RectTransform>();
            rect.SetParent(parent.transform, false);
            return rect;
        }
    }
}
