// Stand-in for the Unity engine: UNet's NetworkManager. Starting and stopping host or client only report; the
// matchmaker is the stand-in NetworkMatch.
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        bool serverUp, clientUp;

        public uint matchSize = 4;

        public NetworkMatch matchMaker { get; private set; }

        public void StartMatchMaker() => matchMaker = gameObject.AddComponent<NetworkMatch>();

        public void StopMatchMaker()
        {
            if (matchMaker != null) Destroy(matchMaker);
            matchMaker = null;
        }

        /// <summary>
        /// Only sets flags: nothing listens or connects, so this stub never calls the OnServer or
        /// OnClient hooks below, whereas UNet's host raises its connect callbacks.
        /// </summary>
        public void StartHost(MatchInfo info)
        {
            Debug.Log("NetworkManager: StartHost " + (ulong)info.networkId);
            serverUp = clientUp = NetworkTransport.IsStarted = true;
        }

        public void StartClient(MatchInfo info)
        {
            Debug.Log("NetworkManager: StartClient " + (ulong)info.networkId);
            clientUp = NetworkTransport.IsStarted = true;
        }

        public void StopHost()
        {
            if (serverUp) OnStopHost();
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!serverUp) return;
            serverUp = false;
            Debug.Log("NetworkManager: StopServer");
            OnStopServer();
        }

        public void StopClient()
        {
            if (!clientUp) return;
            clientUp = false;
            Debug.Log("NetworkManager: StopClient");
        }

        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo) { }
        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo) { }
        public virtual void OnDestroyMatch(bool success, string extendedInfo) { }
        public virtual void OnServerConnect(NetworkConnection conn) { }
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) { }
        public virtual void OnServerDisconnect(NetworkConnection conn) { }
        public virtual void OnClientConnect(NetworkConnection conn) { }
        public virtual void OnClientDisconnect(NetworkConnection conn) { }
        public virtual void OnStopHost() { }
        public virtual void OnStopServer() { }
    }
}
