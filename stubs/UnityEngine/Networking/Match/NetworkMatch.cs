// Stand-in for the Unity engine: UNet's matchmaker. It lists no matches, creating a match succeeds, joining only
// reports; each answer comes back inside the call.
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match
{
    public class NetworkMatch : MonoBehaviour
    {
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        static ulong lastId;

        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            Debug.Log("NetworkMatch: ListMatches domain " + requestDomain + " elo " + eloScoreTarget);
            callback(true, "", new List<MatchInfoSnapshot>());
        }

        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            // The id comes from a process-wide counter starting at 1, not from Unity's matchmaking
            // service, and the other arguments are ignored.
            var info = new MatchInfo { networkId = (NetworkID)(++lastId) };
            Debug.Log("NetworkMatch: CreateMatch " + matchName + " size " + matchSize + " id " + (ulong)info.networkId);
            callback(true, "", info);
        }

        public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            Debug.Log("NetworkMatch: JoinMatch " + (ulong)netId);
        }
    }
}
