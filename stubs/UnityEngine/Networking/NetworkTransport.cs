// Stand-in for the Unity engine: UNet's NetworkTransport; started by the stand-in NetworkManager's host or client.
namespace UnityEngine.Networking
{
    public static class NetworkTransport
    {
        public static bool IsStarted { get; internal set; }

        public static void Shutdown() => IsStarted = false;

        public static bool RemoveHost(int hostId) => false;
    }
}
