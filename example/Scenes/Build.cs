// The host's part: helpers that build a scene's objects in code, as a scene file would.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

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
    }
}
