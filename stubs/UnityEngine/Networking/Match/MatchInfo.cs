// Stand-in for the Unity engine: UNet's MatchInfo, the match that was created or joined.
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        public NetworkID networkId { get; internal set; }
    }
}
