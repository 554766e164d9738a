// Stand-in for the Unity engine: UNet's ClientScene; readying and adding a player only report.
namespace UnityEngine.Networking
{
    public static class ClientScene
    {
        public static bool Ready(NetworkConnection conn)
        {
            Debug.Log("ClientScene: Ready");
            return true;
        }

        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId)
        {
            Debug.Log("ClientScene: AddPlayer " + playerControllerId);
            return true;
        }
    }
}
