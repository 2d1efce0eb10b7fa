// The host's part: scene PCDebugLogisticRequestsUI, built as its scene file would build it (the panel,
// its lists and the rows' prefabs), loaded over the running game with the panel's Mode set first.
using System;
using System.Collections.Generic;
using System.Reflection;
using PC.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Example
{
    /// <summary>
    /// Builds the logistic-requests debug panel over the game's scene; the field names given to
    /// Example.Build.Set are plain strings, so each must match a field the component declares.
    /// </summary>
    public static class LogisticRequestsUIScene
    {
        public static Scene Build(Host host, string mode)
        {
            // The game's scene comes first: its SceneContext has contract Game, which the panel's
            // SceneContext below names as its parent.
            GameScene.Start(host);
            // Mode is static and set before the controller is added; a null mode keeps its current
            // value, and a name outside CitizensDebugUIMode makes the case-sensitive Enum.Parse
            // throw.
            if (mode != null) PCGameDebugLogisticRequestsController.Mode = Enum.Parse<PCGameDebugLogisticRequestsController.CitizensDebugUIMode>(mode);
            Scene scene = Engine.BeginScene("PCDebugLogisticRequestsUI");
            Example.Build.Add<SceneContext>("SceneContext").ParentContractNames.Add(GameScene.Contract);
            GameObject panel = Example.Build.Object("LogisticRequestsPanel", Example.Build.Object("Canvas"));
            var controller = panel.AddComponent<PCGameDebugLogisticRequestsController>();
            // The button calls ClosePanel, and its GameObject becomes the controller's
            // CloseButton.
            Example.Build.Set(controller, "CloseButton", Example.Build.Button("Close", panel, "Close", controller.ClosePanel).gameObject);

            GameObject info = Example.Build.Object("DiseasesGeneralInfo", panel);
            // The info block gets its own RectTransform at local x 400, sized 300 by 100.
            var rect = info.AddComponent<RectTransform>();
            rect.localPosition = new Vector3(400, 0, 0);
            rect.sizeDelta = new Vector2(300, 100);
            Example.Build.Set(info.AddComponent<PCGameDebugDiseasGeneralInfoView>(), "TextLabel", Example.Build.Text("Text", info));
            Example.Build.Set(controller, "DiseasesGeneralInfoPanel", info);
            // List returns the list's panel, so the sort toggle sits inside the Diseases list;
            // SortByRequest below does the same in AllCitizens.
            Example.Build.Set(controller, "SortByHealthToggle", Example.Build.Add<Toggle>("SortByHealth", List("Diseases", "DiseasesPanel", "DiseasdCitizensRoot", panel, controller)));
            List("AssignedRequests", "AssignedRequestsPanel", "AssignedRequestsRoot", panel, controller);
            List("UnassignedRequests", "UnassignedRequestsPanel", "UnassignedRequestsRoot", panel, controller);
            List("FreeExecutors", "FreeExecutorsPanel", "FreeExecutorsRoot", panel, controller);
            Example.Build.Set(controller, "SortByRequestToggle", Example.Build.Add<Toggle>("SortByRequest", List("AllCitizens", "AllCitizensPanel", "AllCitizensRoot", panel, controller)));

            // Row uses each label name twice: once for a child Text object and once for the row
            // view's field that receives it.
            var request = Row<PCGameDebugLogisticRequestEntryView>("RequestRow", panel, controller, "LogisticRequestView", "Type", "Citizen", "StartCoords", "EndCoords", "Weight", "CreationTime", "Resource");
            // Shown for an assigned request: the Citizen and StartCoords labels Row just made,
            // read back through Child, plus the two focus buttons.
            Example.Build.Set(request, "AssignedViewObjects", new List<GameObject>
            {
                Child(request, "Citizen"), Child(request, "StartCoords"),
                Example.Build.Button("FocusCitizen", request.gameObject, "Citizen", request.FocusCitizen).gameObject,
                Example.Build.Button("FocusStart", request.gameObject, "Start", request.FocusStart).gameObject,
            });
            Example.Build.Set(request, "UnassignedViewObjects", new List<GameObject> { Example.Build.Text("Provider", request.gameObject, "Provider:").gameObject });
            Example.Build.Button("FocusEnd", request.gameObject, "End", request.FocusEnd);

            // The executor, citizen and diseased rows follow one pattern: an inactive template
            // with labels, then a status Image and focus buttons.
            var executor = Row<PCGameDebugLogisticExecutorEntryView>("ExecutorRow", panel, controller, "FreeExecutorView", "Citizen", "BaseCoords");
            Example.Build.Set(executor, "ReleaseStatus", Example.Build.Add<Image>("ReleaseStatus", executor.gameObject));
            Example.Build.Button("FocusCitizen", executor.gameObject, "Citizen", executor.FocusCitizen);
            Example.Build.Button("FocusBase", executor.gameObject, "Base", executor.FocusBase);

            var citizen = Row<PCGameDebugLogisticCitizenEntryView>("CitizenRow", panel, controller, "CitizenView", "CitizenText");
            Example.Build.Set(citizen, "Status", Example.Build.Add<Image>("Status", citizen.gameObject));
            Example.Build.Button("Focus", citizen.gameObject, "Focus", citizen.FocusCitizen);

            var diseased = Row<PCGameDebugDiseasCitizenEntryView>("DiseasedCitizenRow", panel, controller, "DiseasCitizenView", "CitizenNameLabel", "DiseasInfoLabel", "SourceLabel");
            Example.Build.Set(diseased, "Status", Example.Build.Add<Image>("Status", diseased.gameObject));
            Example.Build.Button("Focus", diseased.gameObject, "Focus", diseased.FocusCitizen);
            return scene;
        }

        /// <summary>A list's panel holding the root of its rows.</summary>
        private static GameObject List(string name, string panelField, string rootField, GameObject parent, object controller)
        {
            // The list object goes to panelField and its child Rows transform to rootField; the
            // list, not Rows, is returned, and two callers above add their toggles to it.
            GameObject list = Example.Build.Object(name, parent);
            Example.Build.Set(controller, panelField, list);
            Example.Build.Set(controller, rootField, Example.Build.Object("Rows", list).transform);
            return list;
        }

        /// <summary>A row's prefab (an inactive template) with its labels, set as the controller's field.</summary>
        private static T Row<T>(string name, GameObject parent, object controller, string field, params string[] labels) where T : Component
        {
            var row = Example.Build.Add<T>(name, parent);
            // Deactivated at once, so the template itself stays hidden in the panel.
            row.gameObject.SetActive(false);
            foreach (string label in labels) Example.Build.Set(row, label, Example.Build.Text(label, row.gameObject));
            Example.Build.Set(controller, field, row);
            return row;
        }

        /// <summary>
        /// Reads the row's non-public instance field by reflection and returns its GameObject; a
        /// missing field or a null value throws, so it works only after Row has filled that label.
        /// </summary>
        private static GameObject Child(Component row, string field) =>
            ((Component)row.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(row)).gameObject;

    }
}
