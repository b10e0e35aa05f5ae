// Stand-in for part of the Unity engine: the player loop (the host side the start and the tests
// drive), the scene manager, and the placeholder filling of inspector-wired fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal sealed class Repeat
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal float rate;
        }

        // Live objects in creation order (roots reordered by SetAsLastSibling); templates are not here.
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Repeat> invokes = new List<Repeat>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Action> messages = new List<Action>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static List<MonoBehaviour> batch;
        private static string pendingScene;
        private static AsyncOperation pendingLoad;
        internal static string activeScene = "";
        internal static int frameCount;
        internal static double time;

        public static string PrefsPath { get; set; } = "PlayerPrefs.json";
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool QuitRequested { get; internal set; }

        public static IEnumerable<GameObject> Roots
        {
            get { return objects.Where(go => go.transform.parent == null).ToList(); }
        }

        // The builder creates the scene's objects when SceneManager loads it by name.
        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Input.GetKeyUp(k) is true during the next frame only.
        public static void PressKey(KeyCode k)
        {
            keysPressed.Add(k);
        }

        // One frame: device messages, Start for new components, Update, coroutines, InvokeRepeating,
        // end-of-frame coroutines, deferred destroys, then a pending scene load.
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            time += Time.deltaTime;
            keysUp = keysPressed;
            keysPressed = new HashSet<KeyCode>();

            Action[] delivered = messages.ToArray();
            messages.Clear();
            foreach (Action m in delivered)
                m();

            foreach (MonoBehaviour m in behaviours.ToArray())
            {
                if (!m.started && Live(m))
                {
                    m.started = true;
                    if (Invoke(m, Method(m.GetType(), "Start", 0)) is IEnumerator routine)
                        m.StartCoroutine(routine);
                }
            }
            foreach (MonoBehaviour m in behaviours.ToArray())
            {
                if (m.started && Live(m))
                    Invoke(m, Method(m.GetType(), "Update", 0));
            }

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.ready)
                    c.Step();
            }

            foreach (Repeat r in invokes.ToArray())
            {
                if (r.owner.destroyed || time < r.due)
                    continue;
                r.due = Math.Max(r.due + r.rate, time);
                MethodInfo method = Method(r.owner.GetType(), r.method, 0);
                if (method == null)
                    Debug.LogError("Trying to Invoke method: " + r.owner.GetType().Name + "." + r.method + " couldn't be called.");
                Invoke(r.owner, method);
            }
            invokes.RemoveAll(r => r.owner.destroyed);

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.atEndOfFrame)
                    c.Step();
            }

            Object[] destroys = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object o in destroys)
                DestroyNow(o);

            if (pendingScene != null)
                LoadNow();

            behaviours.RemoveAll(m => m.destroyed);
            coroutines.RemoveAll(c => !c.alive);
            keysUp.Clear();
        }

        // Destroys every object at once (kept ones too) and forgets all loop state, time, prefs
        // and loaded prefabs: a fresh start in the same process. Registered scenes stay.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            messages.Clear();
            keysPressed.Clear();
            keysUp.Clear();
            batch = null;
            pendingScene = null;
            pendingLoad = null;
            activeScene = "";
            frameCount = 0;
            time = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            QuitRequested = false;
            PlayerPrefs.prefs = null;
            Resources.templates.Clear();
            Resources.loading = 0;
            WWW.client = null;
        }

        private static bool Live(MonoBehaviour m)
        {
            return m.awoken && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed || o is Transform)
                return;
            o.destroyed = true;
            if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                return;
            }
            if (!(o is GameObject go))
                return;
            foreach (Transform child in go.transform.children.ToArray())
                DestroyNow(child.gameObject);
            foreach (Component comp in go.components)
                comp.destroyed = true;
            go.transform.Attach(null);
            objects.Remove(go);
        }

        // A scene builder's objects: placeholders go into unset engine-typed fields, then Awake
        // runs for every new component.
        private static void LoadNow()
        {
            string name = pendingScene;
            AsyncOperation load = pendingLoad;
            pendingScene = null;
            pendingLoad = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keep)
                    DestroyNow(go);
            }
            activeScene = name;
            Batch(scenes[name], true);
            if (load != null)
            {
                load.progress = 1;
                load.isDone = true;
            }
        }

        internal static AsyncOperation RequestLoad(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            pendingScene = name;
            pendingLoad = new AsyncOperation();
            return pendingLoad;
        }

        // Runs body with Awake held back until it returns; fill also gives the new components'
        // unset engine-typed fields placeholders first.
        internal static void Batch(Action body, bool fill)
        {
            if (batch != null)
            {
                body();
                return;
            }
            List<MonoBehaviour> list = batch = new List<MonoBehaviour>();
            try
            {
                body();
                if (fill)
                {
                    foreach (MonoBehaviour m in list.ToArray())
                        Fill(m);
                }
            }
            finally
            {
                batch = null;
            }
            foreach (MonoBehaviour m in list)
            {
                m.deferred = false;
                if (!m.awoken && !m.destroyed && m.gameObject.activeInHierarchy)
                    Awake(m);
            }
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour m) || c.gameObject.template || c.GetType().Assembly == typeof(Object).Assembly)
                return;
            behaviours.Add(m);
            if (batch != null)
            {
                m.deferred = true;
                batch.Add(m);
            }
            else if (c.gameObject.activeInHierarchy)
            {
                Awake(m);
            }
        }

        private static void Awake(MonoBehaviour m)
        {
            m.awoken = true;
            Invoke(m, Method(m.GetType(), "Awake", 0));
        }

        internal static void Activated(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (MonoBehaviour m in behaviours.ToArray())
            {
                if (!m.awoken && !m.deferred && !m.destroyed && m.gameObject.activeInHierarchy)
                    Awake(m);
            }
        }

        // Coroutines stop when their object leaves the active hierarchy.
        internal static void Deactivated()
        {
            foreach (Coroutine c in coroutines)
            {
                if (!c.owner.gameObject.activeInHierarchy)
                    c.stopped = true;
            }
        }

        // UnitySendMessage from the device side, delivered at the start of the next frame.
        internal static void SendNative(string objectName, string method, string arg)
        {
            messages.Add(() => Deliver(objectName, method, arg));
        }

        // An SDK's answer (a plug-in callback), run at the start of the next frame as the device's messages are.
        internal static void Later(Action answer)
        {
            messages.Add(answer);
        }

        private static void Deliver(string objectName, string method, string arg)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null)
            {
                Debug.Log("SendMessage: object " + objectName + " not found!");
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (Send(c, method, arg))
                    return;
            }
            Debug.Log("SendMessage " + method + " has no receiver!");
        }

        internal static bool Send(Component c, string method, object arg)
        {
            MethodInfo m = Method(c.GetType(), method, 1) ?? Method(c.GetType(), method, 0);
            if (m == null)
                return false;
            Invoke(c, m, arg);
            return true;
        }

        // A message method by name, public or not, declared on the type or a base type.
        private static MethodInfo Method(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
            }
            return methods[(type, name, parameters)] = found;
        }

        // Exceptions from game code are logged and the loop goes on, as in Unity.
        private static object Invoke(object target, MethodInfo method, params object[] args)
        {
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        internal static void LogException(Exception e)
        {
            Console.Out.WriteLine(e.ToString());
        }

        internal static bool IsEngine(Type t)
        {
            return t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins";
        }

        private static bool IsSystem(Type t)
        {
            return t.Assembly == typeof(object).Assembly || t.Assembly.GetName().Name.StartsWith("System");
        }

        // A [Serializable] plain class of the game (not an engine object, not a System type).
        internal static bool IsGameSerializable(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !IsEngine(t) && !IsSystem(t) && !typeof(Object).IsAssignableFrom(t);
        }

        // Gives each unset public field of an engine type a blank child object named after the field,
        // as a scene or prefab would hold it; fields of the game's own component types stay unset.
        internal static void Fill(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!f.IsInitOnly && !IsEngine(f.DeclaringType))
                    f.SetValue(c, Placeholder(f.FieldType, f.GetValue(c), f.Name, c.transform));
            }
        }

        // Places the placeholders of root's components as a scene or prefab holds them, one line each: "_field in
        // _other" puts the field's placeholder under the other's, "_field off" turns it off. A field of a list or a
        // plain class places each of its placeholders ("_items[0]", "_ui._text").
        public static void Arrange(GameObject root, IEnumerable<string> lines)
        {
            foreach (Component c in root.components.ToArray())
                Fill(c);
            foreach (string line in lines)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                GameObject parent = words[1] == "in" ? Placeholders(root).FirstOrDefault(go => go.name == words[2]) : null;
                List<GameObject> placed = Placeholders(root).Where(go => go.name == words[0] || go.name.StartsWith(words[0] + "[") || go.name.StartsWith(words[0] + ".")).ToList();
                if (placed.Count == 0 || (words[1] == "in" && parent == null))
                    Debug.LogError(root.name + ": no placeholder for " + line);
                foreach (GameObject go in placed)
                {
                    if (words[1] == "off")
                        go.SetActive(false);
                    else if (parent != null)
                        go.transform.Attach(parent.transform);
                }
            }
        }

        // The placeholders under root, leaving out objects that carry a component of the game's own.
        private static IEnumerable<GameObject> Placeholders(GameObject root)
        {
            foreach (Transform child in root.transform.children.ToArray())
            {
                if (child.gameObject.components.Any(c => !IsEngine(c.GetType())))
                    continue;
                yield return child.gameObject;
                foreach (GameObject go in Placeholders(child.gameObject))
                    yield return go;
            }
        }

        private static object Placeholder(Type type, object value, string name, Transform parent)
        {
            if (type.IsArray)
            {
                Array array = value as Array;
                for (int i = 0; array != null && i < array.Length; i++)
                    array.SetValue(Placeholder(type.GetElementType(), array.GetValue(i), name + "[" + i + "]", parent), i);
                return value;
            }
            if (IsGameSerializable(type))
            {
                if (value == null)
                    value = Activator.CreateInstance(type, true);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (!f.IsInitOnly)
                        f.SetValue(value, Placeholder(f.FieldType, f.GetValue(value), name + "." + f.Name, parent));
                }
                return value;
            }
            if (value != null || !IsEngine(type) || type.IsAbstract || !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                return value;
            GameObject child = new GameObject(name);
            child.transform.Attach(parent);
            if (type == typeof(GameObject))
                return child;
            if (typeof(Transform).IsAssignableFrom(type))
                return child.transform;
            return child.AddComponent(type);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal AsyncOperation()
        {
        }

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // Loads happen at the end of the frame, through the builders given to PlayerLoop.AddScene.
    public class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.RequestLoad(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return PlayerLoop.RequestLoad(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = PlayerLoop.activeScene };
        }
    }
}
