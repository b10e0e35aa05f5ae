// Stand-in for part of the Unity engine: Transform and RectTransform, the parent/child hierarchy
// with plain positions (world position = sum of local positions; no rotation or scale math).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Quaternion rotation { get; set; }

        public Vector3 position
        {
            get
            {
                if (parent == null)
                    return localPosition;
                Vector3 p = parent.position;
                return new Vector3(p.x + localPosition.x, p.y + localPosition.y, p.z + localPosition.z);
            }
            set
            {
                Vector3 p = parent == null ? new Vector3(0, 0, 0) : parent.position;
                localPosition = new Vector3(value.x - p.x, value.y - p.y, value.z - p.z);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        internal Transform root
        {
            get { return parent == null ? this : parent.root; }
        }

        // Keeps the world position, as Unity's one-argument form does.
        public void SetParent(Transform parent)
        {
            Vector3 world = position;
            Attach(parent);
            position = world;
        }

        internal void Attach(Transform newParent)
        {
            if (parent != null)
                parent.children.Remove(this);
            parent = newParent;
            if (parent != null)
                parent.children.Add(this);
        }

        // Last among its siblings; a root object moves to the end of the root list.
        public void SetAsLastSibling()
        {
            if (parent != null)
            {
                parent.children.Remove(this);
                parent.children.Add(this);
            }
            else if (PlayerLoop.objects.Remove(gameObject))
            {
                PlayerLoop.objects.Add(gameObject);
            }
        }

        // Over a copy, so the children may change while the caller iterates.
        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }

        internal virtual void CopyFrom(Transform t)
        {
            localPosition = t.localPosition;
            localScale = t.localScale;
            rotation = t.rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }

        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            RectTransform r = (RectTransform)t;
            anchoredPosition = r.anchoredPosition;
            sizeDelta = r.sizeDelta;
        }
    }
}
