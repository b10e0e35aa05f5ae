// Stand-in for part of the Unity engine: GameObject, a named, activatable node holding components.
// Every GameObject carries a RectTransform as its first component.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;
        internal readonly bool template;

        public GameObject(string name)
        {
            this.name = name;
            template = Resources.loading > 0;
            transform = new RectTransform();
            transform.go = this;
            components.Add(transform);
            if (!template)
                PlayerLoop.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            if (value)
                PlayerLoop.Activated(this);
            else
                PlayerLoop.Deactivated();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            PlayerLoop.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                    return t;
            }
            return default(T);
        }

        // Not called by the game: the start walks the screen with it.
        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                    found.Add(t);
            }
            return found.ToArray();
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        // Calls the named method (public or not) on every component that has one; used by plugin
        // stand-ins such as iTween's oncomplete.
        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToArray())
                PlayerLoop.Send(c, methodName, null);
        }

        // A live object active in the hierarchy, by name.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.objects)
            {
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }
    }
}
