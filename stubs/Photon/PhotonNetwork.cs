// Stand-in for Photon PUN: PhotonNetwork in one process, with no server. Connecting succeeds; an operation takes
// effect on the next frame, together with its callbacks; joins fail unless a test opened a remote player's room.
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        // Transport settings: held, as there is no transport to tune.
        public static float KeepAliveInBackground { get; set; }
        public static bool AutomaticallySyncScene { get; set; }
        public static int SendRate { get; set; }
        public static int SerializationRate { get; set; }
        public static int QuickResends { get; set; }
        public static int MaxResendsBeforeDisconnect { get; set; }
        public static string GameVersion { get; set; }
        public static AuthenticationValues AuthValues { get; set; }

        public static int ResentReliableCommands { get { return PhotonStandIn.ResentReliableCommands; } }

        public static bool IsConnected { get; internal set; }
        public static bool IsConnectedAndReady { get { return IsConnected; } }
        public static Room CurrentRoom { get; internal set; }
        public static bool InRoom { get { return CurrentRoom != null; } }
        public static Player LocalPlayer { get; } = new Player(1, "", null);
        public static bool IsMasterClient { get { return LocalPlayer.IsMasterClient; } }

        public static bool ConnectUsingSettings()
        {
            PhotonStandIn.Later(() =>
            {
                IsConnected = true;
                PhotonStandIn.Call(t => t.OnConnectedToMaster());
            });
            return true;
        }

        public static void Disconnect()
        {
            PhotonStandIn.Later(() =>
            {
                PhotonStandIn.LeaveRoom();
                IsConnected = false;
                PhotonStandIn.Call(t => t.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            });
        }

        // The lobby, the filter and the expected properties are ignored: the one room a test opened is the only room.
        public static bool JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers,
            MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
        {
            PhotonStandIn.Later(() =>
            {
                if (PhotonStandIn.WaitingRoom == null)
                    PhotonStandIn.Call(t => t.OnJoinRandomFailed(32760, "No match found"));
                else
                    PhotonStandIn.JoinWaitingRoom();
            });
            return true;
        }

        public static bool JoinRoom(string roomName, string[] expectedUsers = null)
        {
            PhotonStandIn.Later(() =>
            {
                if (PhotonStandIn.WaitingRoom == null || PhotonStandIn.WaitingRoom.Name != roomName)
                    PhotonStandIn.Call(t => t.OnJoinRoomFailed(32758, "Game does not exist"));
                else
                    PhotonStandIn.JoinWaitingRoom();
            });
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers = null)
        {
            PhotonStandIn.Later(() =>
            {
                LocalPlayer.ActorNumber = 1;
                CurrentRoom = new Room(roomName, LocalPlayer) { CustomProperties = roomOptions.CustomRoomProperties };
                PhotonStandIn.Call(t => t.OnCreatedRoom());
                PhotonStandIn.Call(t => t.OnJoinedRoom());
            });
            return true;
        }

        public static bool LeaveRoom(bool becomeInactive = true)
        {
            PhotonStandIn.Later(() =>
            {
                PhotonStandIn.LeaveRoom();
                PhotonStandIn.Call(t => t.OnLeftRoom());
            });
            return true;
        }

        public static bool GetCustomRoomList(TypedLobby typedLobby, string sqlLobbyFilter)
        {
            PhotonStandIn.Later(() =>
            {
                var rooms = new List<RoomInfo>();
                if (PhotonStandIn.WaitingRoom != null)
                    rooms.Add(PhotonStandIn.WaitingRoom);
                PhotonStandIn.Call(t => t.OnRoomListUpdate(rooms));
            });
            return true;
        }

        // Clones the object of that name (a scene placeholder, as the prefab) and adds a PhotonView owned by the local player.
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            return PhotonStandIn.Spawn(prefabName, LocalPlayer);
        }

        // True when a test's LoseConnection allowed it: the lost room comes back on the next frame.
        public static bool ReconnectAndRejoin()
        {
            Room room = PhotonStandIn.LostRoom;
            if (room == null || IsConnected)
                return false;
            PhotonStandIn.LostRoom = null;
            PhotonStandIn.Later(() =>
            {
                IsConnected = true;
                CurrentRoom = room;
                PhotonStandIn.Call(t => t.OnJoinedRoom());
            });
            return true;
        }
    }
}
