// Stand-in for Unity's player loop and scenes: sends Awake, OnEnable, Start, Update, OnDisable and
// OnDestroy as Unity sends them, and runs one frame at a time for the host program.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Scene is a struct in UnityEngine.SceneManagement, while this one is a class in
    /// UnityEngine that is compared by reference.
    /// </summary>
    public class Scene
    {
        public string name { get; }
        internal bool started;
        internal Scene(string name) => this.name = name;
        public GameObject[] GetRootGameObjects() =>
            Engine.objects.Where(g => g.scene == this && g.transform.parent == null).ToArray();
    }

    /// <summary>The host's handle on the engine: it builds a scene, starts it and runs frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        public static readonly List<Scene> Scenes = new List<Scene>();
        public static Scene LoadingScene { get; private set; }

        /// <summary>New GameObjects go into this scene until the next one begins.</summary>
        public static Scene BeginScene(string name)
        {
            LoadingScene = new Scene(name);
            Scenes.Add(LoadingScene);
            return LoadingScene;
        }

        /// <summary>Awake and OnEnable for every active object of the scene, root by root.</summary>
        public static void StartScene(Scene scene)
        {
            scene.started = true;
            foreach (GameObject root in scene.GetRootGameObjects()) Activate(root);
        }

        public static IEnumerable<GameObject> AllObjects => objects.Where(g => !g.destroyed);

        /// <summary>
        /// Only Start and Update are sent. Unity also sends FixedUpdate and LateUpdate, which this
        /// loop never calls.
        /// </summary>
        public static void RunFrame()
        {
            foreach (MonoBehaviour b in behaviours.ToList().Where(b => !b.destroyed && b.awoken && !b.started && b.isActiveAndEnabled))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.ToList().Where(b => !b.destroyed && b.started && b.isActiveAndEnabled))
                Send(b, "Update");
            while (toDestroy.Count > 0)
            {
                List<Object> destroying = toDestroy.ToList();
                toDestroy.Clear();
                foreach (Object o in destroying)
                    if (o) DestroyNow(o);
            }
            Input.EndFrame();
        }

        internal static void Added(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            if (behaviour.gameObject.scene?.started == true && behaviour.gameObject.activeInHierarchy) Wake(behaviour);
        }

        internal static void Activate(GameObject root)
        {
            foreach (GameObject g in root.SelfAndDescendants(false).ToList())
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (!behaviours.Contains(b)) behaviours.Add(b);
                if (g.scene?.started == true && !b.destroyed) Wake(b);
            }
        }

        private static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void ActiveChanged(GameObject root, bool active)
        {
            if (root.scene?.started != true) return;
            if (active)
            {
                Activate(root);
                return;
            }
            foreach (GameObject g in WasActive(root))
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled).ToList())
                Send(b, "OnDisable");
        }

        private static IEnumerable<GameObject> WasActive(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    foreach (GameObject g in WasActive(child.gameObject)) yield return g;
        }

        internal static void DestroyLater(Object obj)
        {
            if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    foreach (GameObject g in go.SelfAndDescendants().ToList())
                    {
                        foreach (Component c in g.components.ToList()) DestroyComponent(c);
                        g.destroyed = true;
                        objects.Remove(g);
                    }
                    go.transform.Detach();
                    break;
                case Component component:
                    DestroyComponent(component);
                    component.gameObject.components.Remove(component);
                    break;
                default:
                    if (obj is ScriptableObject)
                    {
                        Send(obj, "OnDisable");
                        Send(obj, "OnDestroy");
                    }
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b && b.awoken)
            {
                if (b.isActiveAndEnabled) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            if (c is MonoBehaviour mb) behaviours.Remove(mb);
            c.destroyed = true;
        }

        public static void UnloadScene(Scene scene)
        {
            foreach (GameObject root in scene.GetRootGameObjects()) DestroyNow(root);
            Scenes.Remove(scene);
        }

        /// <summary>Calls a message method (private or public, in the type or a base type) if it has one;
        /// an exception is logged and the loop goes on, as in Unity.</summary>
        public static void Send(object target, string message)
        {
            // A Start written as an IEnumerator coroutine is invoked, but its enumerator is
            // dropped, so its body never runs; Unity would run it as a coroutine.
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class AsyncOperation
    {
    }

    public static class SceneManager
    {
        /// <summary>
        /// Unity finishes an unload over later frames and returns a UnityEngine.AsyncOperation that
        /// reports progress. Here the scene is destroyed before the call returns, and the returned
        /// object has no members; it is returned even when no scene has that name.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Scene scene = Engine.Scenes.FirstOrDefault(s => s.name == sceneName);
            if (scene == null) Debug.LogError($"Scene to unload is invalid: {sceneName}");
            else Engine.UnloadScene(scene);
            return new AsyncOperation();
        }
    }
}
