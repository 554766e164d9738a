// Stand-in for the Unity engine: UNet's NetworkConnection.
namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public int hostId;
    }
}
