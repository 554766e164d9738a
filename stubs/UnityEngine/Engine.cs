// Stand-in for the Unity engine: the player loop (frames, messages, coroutines, Invoke, destroys, scene swaps),
// the scene table, and the filling of scene references with blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const double Eps = 1e-4; // float noise in simulated time
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 6;

        internal class Invocation { public MonoBehaviour target; public string method; public double due; public float rate; }
        sealed class RefEq : IEqualityComparer<object>
        {
            public static readonly RefEq I = new RefEq();
            public new bool Equals(object a, object b) => ReferenceEquals(a, b);
            public int GetHashCode(object o) => RuntimeHelpers.GetHashCode(o);
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        static readonly List<MonoBehaviour> held = new List<MonoBehaviour>();
        internal static int hold;
        internal static bool inFrame, inEndOfFrame;

        internal static readonly Dictionary<int, Type[]> scenes = new Dictionary<int, Type[]>();
        internal static readonly Dictionary<int, Action> sceneSetups = new Dictionary<int, Action>();
        internal static readonly Dictionary<(Type, string), int> arraySizes = new Dictionary<(Type, string), int>();
        internal static readonly Dictionary<string, float> clipLengths = new Dictionary<string, float>();
        static readonly List<Component> sceneComponents = new List<Component>();
        internal static int sceneIndex = -1, pendingScene = -1;

        // ---- messages and activation ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Method(Type t, string name, int args)
        {
            if (methods.TryGetValue((t, name, args), out var m)) return m;
            for (var k = t; k != null && k != typeof(MonoBehaviour) && m == null; k = k.BaseType)
                m = k.GetMethods(All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(t, name, args)] = m;
        }
        internal static object Send(MonoBehaviour mb, string name, params object[] args) => Call(mb, Method(mb.GetType(), name, args.Length), args);
        static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Refresh(MonoBehaviour mb)
        {
            if (hold > 0) { if (!held.Exists(h => ReferenceEquals(h, mb))) held.Add(mb); return; }
            if (mb.destroyed || mb.gameObject == null) return;
            if (mb.gameObject.activeInHierarchy && !mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            bool act = !mb.destroyed && mb.gameObject.activeInHierarchy;
            if (act && mb.on && !mb.live) { mb.live = true; Send(mb, "OnEnable"); }
            else if (!(act && mb.on) && mb.live) { mb.live = false; Send(mb, "OnDisable"); }
            if (!mb.gameObject.activeInHierarchy) StopRoutines(mb);
        }
        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
            foreach (var t in go.transform.children.ToArray()) RefreshTree(t.gameObject);
        }
        internal static void Release()
        {
            if (--hold > 0) return;
            var list = held.ToArray();
            held.Clear();
            foreach (var mb in list) Refresh(mb);
        }
        internal static void StopRoutines(MonoBehaviour mb) { foreach (var r in routines) if (ReferenceEquals(r.owner, mb)) r.done = true; }

        // ---- objects ----
        internal static object New(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : FormatterServices.GetUninitializedObject(t);
        }
        static Component Attach(GameObject go, Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
            var c = (Component)New(t);
            c.gameObject = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) { behaviours.Add(mb); Refresh(mb); }
            return c;
        }
        internal static Component AddFilled(GameObject go, Type t, int depth, HashSet<Type> path)
        {
            var c = Attach(go, t);
            if (c is Transform) return c;
            path.Add(t);
            Fill(c, go, depth, path);
            path.Remove(t);
            return c;
        }
        internal static GameObject Placeholder(string name, GameObject owner, bool asset)
        {
            var go = new GameObject(name) { placeholder = true, asset = asset };
            if (owner != null) { go.owner = owner; owner.owned.Add(go); }
            return go;
        }
        internal static GameObject Root(GameObject go)
        {
            for (var p = go; ; go = p) if ((p = go.transform.parentT?.gameObject ?? go.owner) == null) return go;
        }
        static void Gather(GameObject go, List<GameObject> all)
        {
            if (go.destroyed) return;
            all.Add(go);
            foreach (var t in go.transform.children) Gather(t.gameObject, all);
            foreach (var o in go.owned) Gather(o, all);
        }
        internal static Component SceneComponent(Type t) => sceneComponents.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));

        internal static IEnumerable<Object> Find(Type type, bool all)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var go = objects[i];
                if (go.destroyed || !all && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c) && (all || !(c is Behaviour b) || b.enabled)) yield return c;
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject go)
            {
                var all = new List<GameObject>();
                Gather(go, all);
                go.transform.parentT?.children.RemoveAll(t => ReferenceEquals(t, go.transform));
                go.owner?.owned.RemoveAll(x => ReferenceEquals(x, go));
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.live) { mb.live = false; Send(mb, "OnDisable"); }
                foreach (var g in all)
                {
                    foreach (var c in g.components.ToArray()) Kill(c);
                    g.destroyed = true;
                }
                objects.RemoveAll(x => x.destroyed);
            }
            else if (o is Component c)
            {
                if (c is Transform) return;
                if (c is MonoBehaviour mb && mb.live) { mb.live = false; Send(mb, "OnDisable"); }
                Kill(c);
                c.gameObject?.components.RemoveAll(x => ReferenceEquals(x, c));
            }
            else o.destroyed = true;
            behaviours.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(i => i.target.destroyed);
        }
        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Send(mb, "OnDestroy");
                StopRoutines(mb);
            }
            c.destroyed = true;
        }

        // ---- scene references: fill null serialized fields as a scene would ----
        static bool Stub(Type k) => k == typeof(object) || k.Assembly == typeof(Object).Assembly || k.Assembly.GetName().Name == "Photon";
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool PlainSerializable(Type t) => t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t) && t.Assembly.GetName().Name != "Photon"
            && !(t.Namespace ?? "").StartsWith("System");
        static bool SerType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && SerType(t.GetElementType());
            if (IsList(t)) return SerType(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || PlainSerializable(t);
        }
        static bool IsSer(FieldInfo f) => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerType(f.FieldType);
        static readonly Dictionary<Type, FieldInfo[]> serFields = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] SerFields(Type t)
        {
            if (serFields.TryGetValue(t, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var k = t; !Stub(k); k = k.BaseType) list.AddRange(k.GetFields(All).Where(IsSer));
            return serFields[t] = list.ToArray();
        }

        /// <summary>
        /// Unity leaves an unassigned object reference in a scene null; here every null serialized
        /// field is filled instead: strings with "", arrays and lists with the size registered in
        /// arraySizes for this class or a base up to the declaring type (else empty), and
        /// components and objects with new blank placeholders under owner. Past MaxDepth levels, or
        /// for a type already on path, the field stays null.
        /// </summary>
        internal static void Fill(object o, GameObject owner, int depth, HashSet<Type> path, string name = null)
        {
            // A menu's parts sit under its `self` panel, as in a scene; the panel is named after the menu.
            var self = o.GetType().GetField("self", All);
            if (self != null && self.FieldType == typeof(GameObject) && self.GetValue(o) == null)
                self.SetValue(o, owner = Placeholder(name ?? owner.name, owner, owner.asset));
            foreach (var f in SerFields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                int size = -1;
                for (var k = o.GetType(); size < 0 && k != f.DeclaringType.BaseType; k = k.BaseType)
                    if (arraySizes.TryGetValue((k, f.Name), out var n)) size = n;
                var v = Make(f.FieldType, f.Name, owner, depth, path, size);
                if (v != null) f.SetValue(o, v);
            }
        }
        static object Make(Type t, string name, GameObject owner, int depth, HashSet<Type> path, int size)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray || IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = Enumerable.Range(0, Math.Max(size, 0))
                    .Select(i => et.IsValueType ? Activator.CreateInstance(et) : Make(et, name + i, owner, depth, path, -1)).ToArray();
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Length); Array.Copy(items, a, items.Length); return a; }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            // A component field first takes a live component of that type from the current scene,
            // so scene objects point at each other where Unity would need the references set in
            // the scene file.
            var sc = typeof(Component).IsAssignableFrom(t) ? SceneComponent(t) : null;
            if (sc != null) return sc;
            if (depth >= MaxDepth || path.Contains(t) || t.IsAbstract) return null;
            if (t == typeof(GameObject)) return Placeholder(name, owner, owner.asset);
            if (typeof(Component).IsAssignableFrom(t)) return AddFilled(Placeholder(name, owner, owner.asset), t, depth + 1, path);
            if (typeof(Object).IsAssignableFrom(t)) { var a = (Object)New(t); a.name = name; return a; }
            if (!PlainSerializable(t)) return null;
            var v = New(t);
            path.Add(t);
            Fill(v, owner, depth + 1, path, name);
            path.Remove(t);
            return v;
        }

        // ---- Instantiate: clone the hierarchy (children and field placeholders), remapping references into it ----
        internal static Object Clone(Object original)
        {
            if (original is Component oc)
            {
                var g = (GameObject)Clone(oc.gameObject);
                return g.components[oc.gameObject.components.FindIndex(x => ReferenceEquals(x, oc))];
            }
            if (!(original is GameObject src)) { var a = original.CloneShallow(); a.name = original.name + "(Clone)"; return a; }
            var map = new Dictionary<object, object>(RefEq.I);
            var pairs = new List<(Component, Component)>();
            var all = new List<GameObject>();
            Gather(src, all);
            hold++;
            try
            {
                foreach (var g in all)
                {
                    var k = new GameObject(g.name) { active = g.active, placeholder = g.placeholder };
                    map[g] = k;
                    map[g.transform] = k.transform;
                    for (var t = g.transform.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (var f in t.GetFields(All)) if (f.FieldType.IsValueType) f.SetValue(k.transform, f.GetValue(g.transform));
                }
                foreach (var g in all)
                {
                    var k = (GameObject)map[g];
                    if (g.owner != null && map.TryGetValue(g.owner, out var ko)) { k.owner = (GameObject)ko; k.owner.owned.Add(k); }
                    if (g.transform.parentT != null && map.TryGetValue(g.transform.parentT, out var kp))
                    {
                        k.transform.parentT = (Transform)kp;
                        k.transform.parentT.children.Add(k.transform);
                    }
                    foreach (var c in g.components)
                    {
                        if (c is Transform || c.destroyed) continue;
                        var n = (Component)New(c.GetType());
                        n.gameObject = k;
                        k.components.Add(n);
                        map[c] = n;
                        pairs.Add((c, n));
                    }
                }
                foreach (var (c, n) in pairs)
                {
                    CopyFields(c, n, map, 0);
                    if (n is MonoBehaviour mb) { behaviours.Add(mb); Refresh(mb); }
                }
                var root = (GameObject)map[src];
                root.name = src.name + "(Clone)";
                return root;
            }
            finally { Release(); }
        }
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var k = src.GetType(); k != typeof(Component) && k != typeof(object); k = k.BaseType)
                if (k != typeof(MonoBehaviour))
                    foreach (var f in k.GetFields(All))
                        if (Stub(k) ? !f.IsInitOnly : IsSer(f)) f.SetValue(dst, Deep(f.GetValue(src), map, depth));
        }
        static object Deep(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is Object) return v;
            var t = v.GetType();
            if (v is Array a)
            {
                var b = (Array)a.Clone();
                for (int i = 0; i < b.Length; i++) b.SetValue(Deep(a.GetValue(i), map, depth), i);
                return b;
            }
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) l.Add(Deep(x, map, depth));
                return l;
            }
            if (!PlainSerializable(t) || depth >= 10) return v;
            var n = New(t);
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        // ---- the player loop ----
        internal static void Frame()
        {
            var sw = Stopwatch.StartNew();
            // Unlike Unity, whose frames never wait on an asynchronous operation, the loop sleeps
            // in real time, up to 15 seconds, while any live coroutine waits on an undone
            // AsyncOperation that sets BlocksFrame.
            while (sw.ElapsedMilliseconds < 15000 && routines.Exists(r => !r.done && r.waitOn is AsyncOperation a && a.BlocksFrame && !a.isDone))
                Thread.Sleep(2);
            Time.frames++;
            // Each frame adds exactly EngineHost.FrameTime to unscaled time and that times
            // timeScale to Time.t, not the real time spent as in Unity; at timeScale 0 Time.t
            // stops while unscaled time goes on.
            Time.t += EngineHost.FrameTime * Time.timeScale;
            Time.ut += EngineHost.FrameTime;
            inFrame = true;
            try
            {
                StartPass();
                // Only Update and LateUpdate are sent each frame; FixedUpdate, which Unity calls
                // on its fixed step, is never sent.
                foreach (var mb in behaviours.ToArray()) if (mb.live && mb.started && !mb.destroyed) Send(mb, "Update");
                foreach (var i in invokes.ToArray())
                {
                    if (Time.t < i.due - Eps || !invokes.Contains(i)) continue;
                    if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                    var m = Method(i.target.GetType(), i.method, 0);
                    if (m == null) Debug.LogError($"Trying to Invoke method: {i.target.GetType().Name}.{i.method} couldn't be called.");
                    Call(i.target, m, null);
                }
                RunRoutines(false);
                foreach (var mb in behaviours.ToArray()) if (mb.live && mb.started && !mb.destroyed) Send(mb, "LateUpdate");
                inEndOfFrame = true;
                RunRoutines(true);
                for (int i = 0; i < pendingDestroy.Count; i++)
                    if (pendingDestroy[i].due <= Time.t + Eps) { DestroyNow(pendingDestroy[i].obj); pendingDestroy.RemoveAt(i--); }
                if (pendingScene >= 0) SwapScene();
            }
            finally { inFrame = inEndOfFrame = false; }
        }
        static void StartPass()
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.live && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    if (Send(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
                }
        }
        static void RunRoutines(bool endOfFrame)
        {
            foreach (var r in routines.ToArray()) if (!r.done && r.Ready(endOfFrame)) r.Resume();
            routines.RemoveAll(r => r.done);
        }
        static void SwapScene()
        {
            int s = pendingScene;
            pendingScene = -1;
            foreach (var go in objects.ToArray()) if (!go.destroyed && !go.asset && !Root(go).dontDestroy) DestroyNow(go);
            sceneIndex = s;
            sceneComponents.Clear();
            // An index with no entry in scenes leaves no scene objects at all, as the old ones are
            // already destroyed, where Unity logs an error for an index outside its build settings
            // and keeps the current scene.
            if (!scenes.TryGetValue(s, out var types)) return;
            hold++;
            try
            {
                // A scene here is a list of types: each gets its own blank GameObject named after
                // the type, all are filled, then the setup registered for the index runs, all
                // before Awake and OnEnable are sent at Release.
                foreach (var t in types) sceneComponents.Add(Attach(new GameObject(t.Name) { placeholder = true }, t));
                foreach (var c in sceneComponents.ToArray()) Fill(c, c.gameObject, 0, new HashSet<Type> { c.GetType() });
                if (sceneSetups.TryGetValue(s, out var setup)) setup();
            }
            finally { Release(); }
            StartPass();
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in behaviours.ToArray()) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, message, args);
        }

        internal static void Reset()
        {
            // Objects are only marked destroyed, with no OnDisable or OnDestroy, where a Unity
            // scene unload sends both.
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); pendingDestroy.Clear(); held.Clear();
            scenes.Clear(); sceneSetups.Clear(); arraySizes.Clear(); clipLengths.Clear(); sceneComponents.Clear();
            hold = 0; sceneIndex = pendingScene = -1;
            Time.t = Time.ut = 0; Time.frames = 0; Time.timeScale = 1f;
            lock (EngineHost.Log) EngineHost.Log.Clear();
        }
    }
}
