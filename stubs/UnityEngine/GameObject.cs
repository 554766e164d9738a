// Stand-in for the Unity engine: GameObject, Transform and RectTransform. A placeholder object (one a scene
// reference or an asset load made) holds whatever component the code asks of it and any child it asks for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly List<GameObject> owned = new List<GameObject>(); // placeholders made for its fields
        internal GameObject owner;
        internal bool active = true, placeholder, asset, dontDestroy, toggled; // toggled: SetActive was called on it

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, unlike Unity, where only UI objects carry
            // one and others a plain Transform.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !asset && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            toggled = true;
            if (active == value) return;
            active = value;
            Engine.RefreshTree(this);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            // A placeholder asked for a concrete component it lacks gets the scene's one or a
            // newly added one, unlike Unity, whose GetComponent returns null when the object has
            // none.
            if (!placeholder || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return null;
            return Engine.SceneComponent(type) ?? AddComponent(type);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Engine.hold++;
            try { return Engine.AddFilled(this, type, 0, new HashSet<Type>()); }
            finally { Engine.Release(); }
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity; // kept; it does not move points
        public Vector3 localScale { get; set; } = Vector3.one;

        Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        // Positions follow the parents' positions and scales.
        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 right { set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg); }
        public Vector3 TransformPoint(Vector3 p) => position + TransformVector(p);
        public Vector3 InverseTransformPoint(Vector3 p) => InverseTransformVector(p - position);
        public Vector3 TransformVector(Vector3 v) => Vector3.Scale(lossyScale, v);
        public Vector3 InverseTransformVector(Vector3 v) { var s = lossyScale; return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var pos = position;
            parentT?.children.RemoveAll(c => ReferenceEquals(c, this));
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) position = pos;
            Engine.RefreshTree(gameObject);
        }
        public int childCount => children.Count;
        public Transform GetChild(int index)
        {
            // On a placeholder, an index past the end makes children up to it instead of failing
            // as Unity does.
            while (index >= children.Count && gameObject.placeholder)
                Engine.Placeholder("Child " + children.Count, null, gameObject.asset).transform.SetParent(this, false);
            return children[index];
        }
        /// <summary>
        /// A root gives 0 here, while Unity gives its index among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.FindIndex(c => ReferenceEquals(c, this));
        public void SetAsLastSibling()
        {
            if (parentT == null) return;
            parentT.children.RemoveAll(c => ReferenceEquals(c, this));
            parentT.children.Add(this);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// The rect uses sizeDelta alone and ignores anchors, unlike Unity, where anchors set apart
        /// add the parent's size.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
