// Stand-in for the Unity engine: Animator (remembers the state it was told to play), animation clips, asset
// bundles (every load gives a blank placeholder), Sprite and CanvasGroup. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        string state = "";
        public AnimatorUpdateMode updateMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();
        public void Play(string stateName) => state = stateName;
        public void CrossFade(string stateName, float normalizedTransitionDuration) => state = stateName;
        /// <summary>
        /// Does nothing, where Unity's Animator.Update steps the animator by deltaTime; here Play
        /// and CrossFade change the state at once.
        /// </summary>
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips => Engine.clipLengths.Select(kv => new AnimationClip { name = kv.Key, length = kv.Value }).ToArray();
    }

    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        /// <summary>
        /// Reads no file and always gives a bundle, where Unity returns null for a missing one.
        /// </summary>
        public static AssetBundle LoadFromFile(string path) => new AssetBundle { name = Path.GetFileName(path) };
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        Object LoadAsset(string name, Type type)
        {
            string key = type.FullName + ":" + name;
            if (loaded.TryGetValue(key, out var o) && o != null) return o;
            string n = Path.GetFileNameWithoutExtension(name);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = Engine.Placeholder(n, null, true);
                o = type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            else { o = (Object)Engine.New(type); o.name = n; }
            return loaded[key] = o;
        }
    }

    public class Sprite : Object { }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
