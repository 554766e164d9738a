// Stand-in for the Unity engine: Time (simulated), Random, Debug, Application, Resources and the inspector attributes.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double t, ut;
        internal static int frames;
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)t;
        /// <summary>
        /// A fixed step, EngineHost.FrameTime times timeScale, where Unity measures how long each
        /// frame really took.
        /// </summary>
        public static float deltaTime => EngineHost.FrameTime * timeScale;
        public static float unscaledTime => (float)ut;
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        public static float fixedTime => (float)t;
        public static float fixedUnscaledTime => (float)ut;
    }

    // Xorshift128, seeded as InitState does: the same seed gives the same sequence.
    public static class Random
    {
        static uint s0, s1, s2, s3;
        static Random() { InitState(Environment.TickCount); }
        public static void InitState(int seed)
        {
            s0 = (uint)seed; s1 = s0 * 1812433253u + 1; s2 = s1 * 1812433253u + 1; s3 = s2 * 1812433253u + 1;
        }
        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            return s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
        }
        public static float Range(float min, float max) => min + (max - min) * ((Next() & 0x7FFFFF) / 8388607f);
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            return max > min ? min + (int)(Next() % (uint)(max - min)) : min - (int)(Next() % (uint)(min - max));
        }
    }

    public static class Debug
    {
        static void Write(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            lock (EngineHost.Log) EngineHost.Log.Add(line);
            if (Environment.GetEnvironmentVariable("STANDIN_ECHO_LOG") == "1") Console.Out.WriteLine(line);
        }
        public static void Log(object message) => Write(message);
        /// <summary>
        /// Warnings and errors join the same log as Log, unmarked, where Unity keeps each message's
        /// log type.
        /// </summary>
        public static void LogWarning(object message) => Write(message);
        public static void LogError(object message) => Write(message);
        public static void LogException(Exception exception) => Write(exception);
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform =>
            Environment.OSVersion.Platform == PlatformID.Unix ? RuntimePlatform.LinuxPlayer : RuntimePlatform.WindowsPlayer;
        static string Dir(string sub)
        {
            string d = Environment.GetEnvironmentVariable("STANDIN_DATA_DIR");
            return Path.Combine(Path.GetFullPath(string.IsNullOrEmpty(d) ? "PlayerData" : d), sub);
        }
        public static string dataPath => Dir("Data");
        public static string streamingAssetsPath => Dir("StreamingAssets");
        public static string persistentDataPath => Directory.CreateDirectory(Dir("Persistent")).FullName;
        /// <summary>
        /// Always reachable over a local network, where Unity reports the device's real state.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Logs the URL instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        /// <summary>
        /// Only logs, so the process runs on, where Unity's Quit ends the player.
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit");
    }

    public static class Resources
    {
        public static Object[] FindObjectsOfTypeAll(Type type) => Engine.Find(type, true).ToArray();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
