// Stand-in for part of the Unity engine: Resources, loading from the Resources folder beside the
// game (PlayerLoop.ResourcesPath): prefab files become GameObject templates, .json/.txt files
// TextAssets; art (sprites, textures, sounds, materials) is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        internal static int loading;
        internal static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Object Load(string path)
        {
            string file = Path.Combine(PlayerLoop.ResourcesPath, path);
            if (File.Exists(file + ".prefab"))
                return LoadPrefab(path, file + ".prefab");
            foreach (string ext in new[] { ".json", ".txt" })
            {
                if (File.Exists(file + ext))
                    return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
            }
            // A path under Sound/ or ending in _Material gives a blank asset even when no such
            // file exists, unlike Unity, which returns null for a missing path.
            if (path.StartsWith("Sound/"))
                return new AudioClip { name = path };
            if (path.EndsWith("_Material"))
                return new Material { name = path };
            return null;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path);
            if (systemTypeInstance.IsInstanceOfType(asset))
                return asset;
            // These four types come back as a new blank object named after the path even when
            // nothing is there, where Unity returns null.
            if (systemTypeInstance == typeof(Sprite) || systemTypeInstance == typeof(Texture2D)
                || systemTypeInstance == typeof(AudioClip) || systemTypeInstance == typeof(Material))
            {
                Object art = (Object)Activator.CreateInstance(systemTypeInstance);
                art.name = path;
                return art;
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            // The load runs at once and the request is already done, unlike Unity, where it
            // finishes on a later frame.
            return new ResourceRequest { asset = Load(path), isDone = true, progress = 1 };
        }

        // One line each: a component type name, "_field = Resources/path" (a prefab) or
        // "_field = TypeName" (the root's own component); other public engine-typed fields get
        // placeholders, placed by the lines "_field in _other" and "_field off" (PlayerLoop.Arrange).
        // Templates never wake or update and are not found by Find.
        private static GameObject LoadPrefab(string path, string file)
        {
            if (templates.TryGetValue(path, out GameObject root))
                return root;
            loading++;
            try
            {
                root = templates[path] = new GameObject(Path.GetFileName(path));
                List<string> fields = new List<string>();
                List<string> places = new List<string>();
                foreach (string raw in File.ReadAllLines(file))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                        continue;
                    if (line.Contains('='))
                        fields.Add(line);
                    else if (line.Contains(' '))
                        places.Add(line);
                    else if (FindType(line) is Type type)
                        root.AddComponent(type);
                    else
                        Debug.LogError(path + ".prefab: unknown component " + line);
                }
                foreach (string line in fields)
                    SetField(root, path, line.Split('=')[0].Trim(), line.Split('=')[1].Trim());
                PlayerLoop.Arrange(root, places);
            }
            finally
            {
                loading--;
            }
            return root;
        }

        private static void SetField(GameObject root, string path, string fieldName, string value)
        {
            foreach (Component c in root.components)
            {
                FieldInfo f = c.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public);
                if (f == null)
                    continue;
                Type t = f.FieldType;
                object v;
                if (!value.Contains('/'))
                    v = root.GetComponent(FindType(value) ?? t);
                else if (Load(value) is GameObject prefab)
                    v = t == typeof(GameObject) ? prefab : prefab.GetComponent(t);
                else
                    v = null;
                if (v == null)
                    Debug.LogError(path + ".prefab: nothing found for " + fieldName + " = " + value);
                f.SetValue(c, v);
                return;
            }
            Debug.LogError(path + ".prefab: no component has the field " + fieldName);
        }

        // A component type by simple name, the game's assemblies first, then the engine's.
        private static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found))
                return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Object).Assembly || a.GetName().Name == "Plugins"))
            {
                Type[] all;
                try
                {
                    all = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    all = e.Types.Where(t => t != null).ToArray();
                }
                found = all.FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
                if (found != null)
                    return types[name] = found;
            }
            return null;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }

        public override string ToString()
        {
            return text;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Only the texture's name is kept and rect and pivot are ignored, unlike Unity, which
            // cuts the sprite from that region of the texture.
            return new Sprite { name = texture?.name };
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        // One texture that the engine shares with every user, as Unity's is.
        public static Texture2D blackTexture { get; } = new Texture2D { name = "blackTexture", width = 4, height = 4 };

        // Blank: only the size changes.
        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            return true;
        }
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new shader here, where Unity returns null for a shader it cannot
            // find.
            return new Shader { name = name };
        }
    }
}
