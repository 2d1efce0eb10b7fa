// Stand-in for UnityEngine's Object, ScriptableObject, Debug, Time and the serialization attributes:
// plain state, no rendering. Written from the callers in src/, not from Unity's source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().Name})";
        private static bool IsNull(Object o) => o is null || o.destroyed;

        internal Object ShallowClone() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = Instantiate(original, parent);
            Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }

        /// <summary>Clones a GameObject (or a component's GameObject) with its components and children;
        /// references that point inside the original point inside the clone.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // An original that is neither a Component nor a GameObject, such as a
            // ScriptableObject, fails this cast and throws, whereas Unity's Instantiate clones any
            // Object.
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, parent ? parent.gameObject.scene : source.scene, map);
            clone.name = source.name + "(Clone)";
            foreach (Object value in map.Values)
                if (value is Component component && !(component is Transform)) Remap(component, map);
            clone.transform.SetParent(parent, false);
            Engine.Activate(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Scene scene, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, scene, source.activeSelf);
            map[source] = go;
            foreach (Component component in source.components)
            {
                if (component is Transform t)
                {
                    Transform ct = go.transform;
                    if (t is RectTransform)
                    {
                        ct = new RectTransform { gameObject = go };
                        go.components[0] = ct;
                    }
                    ct.localPosition = t.localPosition;
                    ct.localScale = t.localScale;
                    ct.rotation = t.rotation;
                    map[t] = ct;
                    continue;
                }
                // The clone starts with every field copied, private and non-serialized ones
                // included, whereas Unity's Instantiate carries over only serialized fields.
                var cc = (Component)component.ShallowClone();
                cc.gameObject = go;
                cc.ResetState();
                go.components.Add(cc);
                map[component] = cc;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, scene, map).transform.SetParent(go.transform, false);
            return go;
        }

        private static void Remap(object target, Dictionary<Object, Object> map)
        {
            for (Type type = target.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                // Every instance field is remapped here, not only the serialized fields that Unity
                // remaps.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(target);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                        field.SetValue(target, mapped);
                    else if (value is Events.UnityEventBase evt)
                        field.SetValue(target, evt.CloneFor(map));
                    else if (value is IList list && !(value is string) && field.FieldType.IsGenericType | field.FieldType.IsArray)
                    {
                        Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
                        if (!typeof(Object).IsAssignableFrom(element)) continue;
                        IList copy = field.FieldType.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(field.FieldType);
                        for (int i = 0; i < list.Count; i++)
                        {
                            object item = list[i] is Object io && map.TryGetValue(io, out Object m) ? m : list[i];
                            if (copy.IsFixedSize) copy[i] = item; else copy.Add(item);
                        }
                        field.SetValue(target, copy);
                    }
                }
            }
        }

        /// <summary>Destroyed at the end of the frame, as Unity does.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) Engine.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj) Engine.DestroyNow(obj);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name ??= "";
            Engine.Send(instance, "Awake");
            Engine.Send(instance, "OnEnable");
            return instance;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Log(LogType type, string message)
        {
            Console.WriteLine(type == LogType.Log ? message : $"[{type}] {message}");
            // The stack trace passed to listeners is always empty here, where Unity can pass the
            // trace it captured.
            logMessageReceived?.Invoke(message, "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(LogType.Log, message?.ToString());
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Application.Log(LogType.Warning, message?.ToString());
        public static void LogError(object message) => Application.Log(LogType.Error, message?.ToString());
        public static void LogException(Exception exception) => Application.Log(LogType.Exception, exception.ToString());
    }

    public static class Time
    {
        /// <summary>
        /// A fixed, writable step of one sixtieth of a second, unlike Unity's deltaTime, which is
        /// read-only and measured each frame.
        /// </summary>
        public static float deltaTime = 1f / 60f;
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
