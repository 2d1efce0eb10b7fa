// The host's part: scene PCTestEventsDebugUI, built as its scene file would build it, loaded over the
// running game with the panel's Mode set first.
using System;
using PC.GameEvents;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Example
{
    public static class EventsDebugUIScene
    {
        /// <summary>
        /// Starts the game scene first so this scene's SceneContext can name it as parent through
        /// its contract, and sets the static Mode before the panel is created. An unknown mode name
        /// makes Enum.Parse throw.
        /// </summary>
        public static Scene Build(Host host, string mode)
        {
            GameScene.Start(host);
            if (mode != null) PCGameDebugEventsController.Mode = Enum.Parse<PCGameDebugEventsController.ConditionsDebugUIMode>(mode);
            Scene scene = Engine.BeginScene("PCTestEventsDebugUI");
            Example.Build.Add<SceneContext>("SceneContext").ParentContractNames.Add(GameScene.Contract);
            GameObject panel = Example.Build.Object("EventsPanel", Example.Build.Object("Canvas"));
            var controller = panel.AddComponent<PCGameDebugEventsController>();
            var dropdown = Example.Build.Add<Dropdown>("Dropdown", panel).gameObject.AddComponent<PCGameDebugEventsSelectEventDropdown>();
            // Set writes fields by the names the controller declares, backing fields included, as
            // the scene file holds them.
            Example.Build.Set(controller, "SelectEventDropdown", dropdown);
            Example.Build.Set(controller, "ShowOnlyStartEventsToggle", Example.Build.Add<Toggle>("OnlyStartEvents", panel));
            Example.Build.Set(controller, "FilterInputField", Example.Build.Add<InputField>("Filter", panel));
            // Clicks reach the controller through persistent listeners on its methods.
            Example.Build.Set(controller, "PrevButton", Button("Prev", panel, controller.SelectPrevEvent));
            Example.Build.Set(controller, "NextOrRefreshButton", Button("Next", panel, controller.SelectNextEvent));
            Example.Build.Set(controller, "triggerEventButton", Button("Trigger", panel, controller.OnTriggerButtonTapped));
            Example.Build.Set(controller, "TryFindButton", Button("TryFind", panel, controller.OnTryFindButtonTapped));
            // Close is wired only by its listener; no field holds it.
            Button("Close", panel, controller.ClosePanel);
            Example.Build.Set(controller, "ShowExtraInfoLabel", Example.Build.Add<Toggle>("ShowExtraInfo", panel));
            Example.Build.Set(controller, "ExtraInfoLabel", Example.Build.Text("ExtraInfo", panel));
            var view = Example.Build.Add<PCGameDebugEventsConditionsView>("Conditions", panel);
            Example.Build.Set(controller, "ConditionsView", view);
            Example.Build.Set(view, "EventStateLabel", Example.Build.Text("State", view.gameObject));
            Example.Build.Set(view, "ConditionsEventOutput", Example.Build.Text("Output", view.gameObject));
            // The condition button has no listener and is kept inactive, so show leaves it out;
            // the view gets it through PrefabFullfillConditionButton.
            Button template = Button("ConditionButton", view.gameObject, null);
            template.gameObject.SetActive(false);
            Example.Build.Set(view, "PrefabFullfillConditionButton", template);
            return scene;
        }

        /// <summary>A button whose label is a UI Text, as the panel reads it.</summary>
        private static Button Button(string name, GameObject parent, Action onClick)
        {
            // Unlike Build.Button, no Image is added and the label is a UI Text named Text that
            // holds the button's name.
            var button = Example.Build.Add<Button>(name, parent);
            Example.Build.Add<Text>("Text", button.gameObject).text = name;
            if (onClick != null) button.onClick.AddPersistentListener(onClick);
            return button;
        }
    }
}
