// Stand-in for the Unity engine: UNet's NetworkBehaviour; no player is spawned, so none is local or the server.
namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer { get; internal set; }
        public bool isServer { get; internal set; }
    }
}
