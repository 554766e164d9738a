// Stand-in for the Unity engine: UNet's NetworkServer; listening only reports.
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        public static bool Listen(MatchInfo matchInfo, int listenPort)
        {
            Debug.Log("NetworkServer: Listen " + (ulong)matchInfo.networkId + " port " + listenPort);
            return true;
        }
    }
}
