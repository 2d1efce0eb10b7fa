// Stand-in for UnityEngine's GameObject, Component, Transform, RectTransform, Behaviour and
// MonoBehaviour: a hierarchy of plain objects, no rendering.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Scene scene { get; internal set; }
        public bool activeSelf { get; private set; }
        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, Engine.LoadingScene, true) { }

        internal GameObject(string name, Scene scene, bool active)
        {
            this.name = name;
            this.scene = scene;
            activeSelf = active;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            if (component is RectTransform rect)
            {
                rect.gameObject = this;
                transform.MoveTo(rect);
                components[0] = rect;
                return rect;
            }
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) Engine.Added(behaviour);
            return component;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, activeInHierarchy);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            SelfAndDescendants(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive = true)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToList())
            foreach (GameObject g in child.gameObject.SelfAndDescendants(includeInactive))
                yield return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        internal virtual void ResetState() => destroyed = false;
    }

    public class Transform : Component, System.Collections.IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// This rotation is a plain field that is not combined with the parent's rotation, whereas
        /// Unity's rotation is the world rotation derived from the hierarchy.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public System.Collections.IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>
        /// World position here is just the sum of local positions up the parent chain; Unity also
        /// applies each parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (newParent != null) gameObject.scene = newParent.gameObject.scene;
            if (worldPositionStays) position = world;
            if (was != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, gameObject.activeInHierarchy);
        }

        public void SetSiblingIndex(int index)
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Insert(Math.Clamp(index, 0, parent.children.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        internal void Detach() => parent?.children.Remove(this);

        /// <summary>Hands place, parent and children on to the RectTransform that replaces this one.</summary>
        internal void MoveTo(Transform other)
        {
            (other.localPosition, other.localScale, other.rotation, other.parent) = (localPosition, localScale, rotation, parent);
            if (parent != null) parent.children[parent.children.IndexOf(this)] = other;
            foreach (Transform child in children) child.parent = other;
            other.children.AddRange(children);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// In this stub enabled is fixed at true and cannot be set, unlike Unity's settable
        /// Behaviour.enabled, so disabling a component never sends OnDisable.
        /// </summary>
        public bool enabled { get; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal override void ResetState()
        {
            base.ResetState();
            awoken = started = false;
        }
    }
}
