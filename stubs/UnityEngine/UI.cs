// Stand-in for UnityEngine.Events, UnityEngine.UI and UnityEngine.EventSystems: components that
// hold their text, colour, state and listeners; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        // Persistent listeners are the ones set in the scene (by the host, as the editor would);
        // a clone gets them, pointed at the clone's objects. Runtime listeners are not copied.
        internal List<Delegate> persistent = new List<Delegate>();
        internal List<Delegate> runtime = new List<Delegate>();

        protected void Invoke(params object[] args)
        {
            foreach (Delegate d in persistent.Concat(runtime).ToList()) d.DynamicInvoke(args);
        }

        internal UnityEventBase CloneFor(IDictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.runtime = new List<Delegate>();
            copy.persistent = persistent.Select(d => d.Target is Object o && map.TryGetValue(o, out Object m)
                ? Delegate.CreateDelegate(d.GetType(), m, d.Method) : d).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(Action call) => runtime.Add(call);
        public void RemoveListener(Action call) => runtime.Remove(call);
        public void AddPersistentListener(Action call) => persistent.Add(call);
        public void Invoke() => base.Invoke();
    }

    public class UnityEvent<T> : UnityEventBase
    {
        public void AddListener(Action<T> call) => runtime.Add(call);
        public void Invoke(T value) => base.Invoke(value);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool _isOn;
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
        }

        public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        private int _value;
        public int value
        {
            get => _value;
            set
            {
                value = Math.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (_value == value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Does nothing in this stub, whereas Unity's version updates the caption to show the
        /// selected option.
        /// </summary>
        public void RefreshShownValue() { }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        private string _text = "";
        public string text
        {
            get => _text;
            set
            {
                if (_text == value) return;
                _text = value ?? "";
                onValueChanged.Invoke(_text);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        /// <summary>Set by the host while the pointer is over a UI object.</summary>
        public GameObject hovered;
        private void Awake() => current = this;
        /// <summary>
        /// True only while the host has set hovered, whereas Unity works this out by raycasting
        /// from the pointer.
        /// </summary>
        public bool IsPointerOverGameObject() => hovered;
    }

    public class PointerEventData
    {
        /// <summary>
        /// The event system argument is ignored and no pointer data is kept, whereas Unity's event
        /// data records its event system.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
