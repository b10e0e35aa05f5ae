// Stand-in for part of the Unity engine: UnityEngine.Object, the root of every engine object, with
// Unity's null semantics (a destroyed object equals null), FindObjectOfType, Instantiate, Destroy
// and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object equals null, as in Unity, and Instantiate clones a GameObject tree first
    /// and copies component fields afterwards, so references into the tree land on the copies.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            return IsNull(x) ? IsNull(y) : !IsNull(y) && ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // The first component of the type on a live object that is active in the hierarchy.
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in PlayerLoop.objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                Component c = go.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        // Copies the hierarchy: new component instances get the original's serialized (public) field
        // values, with references into the copied hierarchy pointing at the copies. Awake runs once
        // the whole copy exists.
        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // An asset such as a texture is copied by itself.
            if (source == null)
                return (Object)original.MemberwiseClone();

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            PlayerLoop.Batch(() =>
            {
                CloneTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform))
                        CopyFields(c, (Component)pair.Value, map);
                }
            }, false);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            go.active = source.active;
            go.transform.Attach(parent);
            go.transform.CopyFrom(source.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                    map[c] = go.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        // Game classes: the public fields Unity serializes. Engine components: all their own state.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unity also copies private fields marked SerializeField and skips public ones
                    // marked NonSerialized; this stub copies a game class's field only if it is
                    // public and not readonly, and ignores both attributes.
                    if (engine || (f.IsPublic && !f.IsInitOnly && Serialized(f.FieldType)))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b)
                ((Behaviour)to).enabled = b.enabled;
        }

        private static bool Serialized(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serialized(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly)
                return true;
            return PlayerLoop.IsGameSerializable(t);
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null)
                return null;
            if (v is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in list)
                    n.Add(CopyValue(e, map));
                return n;
            }
            if (t.IsClass && t != typeof(string))
            {
                object n = Activator.CreateInstance(t, true);
                // Unity also copies SerializeField private fields of a nested serializable class;
                // this stub copies only its public fields.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (!f.IsInitOnly && Serialized(f.FieldType))
                        f.SetValue(n, CopyValue(f.GetValue(v), map));
                }
                return n;
            }
            return v;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj)
                PlayerLoop.destroyQueue.Add(obj);
        }

        // Keeps the object's root GameObject through scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.keep = true;
        }
    }

    public class ScriptableObject : Object
    {
    }
}
