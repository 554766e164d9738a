// Stand-in for Photon PUN: MonoBehaviourPunCallbacks; while enabled it receives every callback, one frame after the call that caused it.
using System.Collections.Generic;
using Photon.Realtime;

namespace Photon.Pun
{
    /// <summary>
    /// Lacks some PUN callbacks, such as OnMasterClientSwitched and OnRoomPropertiesUpdate.
    /// </summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable()
        {
            PhotonStandIn.Targets.Add(this);
        }

        public virtual void OnDisable()
        {
            PhotonStandIn.Targets.Remove(this);
        }

        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLeftLobby() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }
}
