// The host's part: helpers that build a scene's objects in code, as a scene file would.
using System.Reflection;
using PC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Example
{
    public static class Build
    {
        public static GameObject Object(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent) go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>A gym's scene: a SceneContext with the gym's installer asset (named as its type), and
        /// the game controller.</summary>
        public static SceneContext Gym<TInstaller>(Host host, string sceneName) where TInstaller : ScriptableObjectInstaller
        {
            Engine.BeginScene(sceneName);
            var context = Add<SceneContext>("SceneContext");
            context.ScriptableObjectInstallers.Add(host.Assets.Load<TInstaller>(typeof(TInstaller).Name));
            Add<PCGameController>("GameController");
            return context;
        }

        public static T Add<T>(string name, GameObject parent = null) where T : Component =>
            Object(name, parent).AddComponent<T>();

        public static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
        {
            var label = Add<TextMeshProUGUI>(name, parent);
            label.text = text;
            return label;
        }

        public static Button Button(string name, GameObject parent, string label, System.Action onClick)
        {
            var button = Add<Button>(name, parent);
            button.gameObject.AddComponent<Image>();
            Text("Text", button.gameObject, label);
            if (onClick != null) button.onClick.AddPersistentListener(onClick);
            return button;
        }

        /// <summary>Sets serialized fields (an auto-property's by the property's name), as the scene file holds them.</summary>
        public static void Set(object target, params object[] pairs)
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
