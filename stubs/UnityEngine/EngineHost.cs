// Stand-in for the Unity engine: the host's handle on the simulated player (what the Unity player itself does).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameTime = 0.02f;                       // simulated seconds per frame
        public static List<string> Log = new List<string>();          // every Debug.Log/LogWarning/LogError line, in order

        // Scene buildIndex holds these components, each on its own active object named after its type.
        public static void SetScene(int buildIndex, params Type[] components) => Engine.scenes[buildIndex] = components;
        // Runs once a scene's objects are made and filled, before their Awake: the values a scene file would hold.
        public static void SetSceneSetup(int buildIndex, Action setup) => Engine.sceneSetups[buildIndex] = setup;
        // An array/List field of that type, when filled as a scene would, gets `size` placeholder elements.
        public static void SetArraySize(Type declaringType, string field, int size) => Engine.arraySizes[(declaringType, field)] = size;
        // Length of the Animator clip named after a state (default: no clip).
        public static void SetClipLength(string stateName, float seconds) => Engine.clipLengths[stateName] = seconds;

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Frame(); }
        public static void Run(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));
        // Destroys every object (without messages) and clears scenes, array sizes, clip lengths, time and the log.
        public static void Reset() => Engine.Reset();

        // Shown on screen: active, and so is every parent and every object whose fields it fills.
        public static bool IsShown(GameObject go)
        {
            for (var p = go; p != null; p = p.transform.parentT?.gameObject ?? p.owner) if (!p.active || p.asset) return false;
            return true;
        }

        // SetActive was called on it: a menu, block, dialog or alert that is shown or hidden.
        public static bool IsToggled(GameObject go) => go.toggled;

        public static void SendApplicationFocus(bool focus) => Engine.Broadcast("OnApplicationFocus", focus);
        public static void SendApplicationQuit() => Engine.Broadcast("OnApplicationQuit");
    }
}
