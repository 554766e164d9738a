// Stand-in for the Unity engine: UNet's MatchInfoSnapshot, one entry of the matchmaker's match list.
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match
{
    public class MatchInfoSnapshot
    {
        public NetworkID networkId { get; internal set; }
        public int currentSize { get; internal set; }
        public int averageEloScore { get; internal set; }
    }
}
