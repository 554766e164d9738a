// Stand-in for the Unity engine: UnityEngine.Object, with Unity's "fake null" for destroyed objects,
// Destroy (at the end of the frame), Instantiate (deep clone) and the Find functions.
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int ids;
        internal bool destroyed;
        readonly int id = ++ids;
        string objName = "";
        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        /// <summary>
        /// Two distinct destroyed objects compare equal here. Unity compares their instance ids, so
        /// for it they differ.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => id;
        internal Object CloneShallow() => (Object)MemberwiseClone();

        public static void Destroy(Object obj, float t = 0f) { if (!ReferenceEquals(obj, null)) Engine.pendingDestroy.Add((obj, Time.t + t)); }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) Engine.Root(go).dontDestroy = true;
        }

        public static Object Instantiate(Object original) => Engine.Clone(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(System.Type type) => Engine.Find(type, false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Find(typeof(T), false).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(System.Type type) => Engine.Find(type, false).ToArray();
    }
}
