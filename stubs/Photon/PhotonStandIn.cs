// Stand-in for Photon PUN: the in-process "server" behind PhotonNetwork (a queue of operations, each run on the frame
// after its call), and the hooks by which a test plays the remote player. Tests only: the game never calls these.
using System;
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonStandIn
    {
        // Read as PhotonNetwork.ResentReliableCommands; a test raises it to fake a bad line.
        public static int ResentReliableCommands;

        // The remote player in (or waiting for) the local player's room, and its networked object once made.
        public static Player Remote { get; private set; }
        public static GameObject RemoteObject { get; private set; }

        internal static Room WaitingRoom;
        internal static Room LostRoom;
        internal static readonly List<MonoBehaviourPunCallbacks> Targets = new List<MonoBehaviourPunCallbacks>();

        static readonly List<KeyValuePair<float, Action>> queue = new List<KeyValuePair<float, Action>>();
        static readonly List<GameObject> spawned = new List<GameObject>();
        static string prefabName;
        static int lastViewId;
        static GameObject pump;

        // A remote player waits alone in its own room: the next JoinRandomRoom, or JoinRoom(roomName), joins it
        // (local player not master, two players); its object is made when the local player instantiates its own.
        public static void OpenRemoteRoom(string roomName, string nickName, string userId)
        {
            WaitingRoom = new Room(roomName, new Player(1, nickName, userId));
        }

        // A remote player enters the local player's current room: on the next frame the room holds two players and
        // OnPlayerEnteredRoom is called. Returns its networked object (IsMine false), made now if the local player
        // has instantiated its own, else null and made when it does (then read RemoteObject).
        public static GameObject AddRemotePlayer(string nickName, string userId)
        {
            Room room = PhotonNetwork.CurrentRoom;
            if (room == null)
                throw new InvalidOperationException("the local player is in no room");
            Player player = new Player(PhotonNetwork.LocalPlayer.ActorNumber + 1, nickName, userId);
            Remote = player;
            RemoteObject = spawned.Count > 0 ? Spawn(prefabName, player) : null;
            Later(() =>
            {
                room.Players.Add(player);
                Call(t => t.OnPlayerEnteredRoom(player));
            });
            return RemoteObject;
        }

        // The remote player leaves the room (its object stays, owner inactive): OnPlayerLeftRoom on the next frame.
        public static void RemoveRemotePlayer()
        {
            Player player = Remote;
            Room room = PhotonNetwork.CurrentRoom;
            Later(() =>
            {
                player.IsInactive = true;
                room.Players.Remove(player);
                if (room.MasterClientId == player.ActorNumber)
                    room.MasterClientId = PhotonNetwork.LocalPlayer.ActorNumber;
                Call(t => t.OnPlayerLeftRoom(player));
            });
        }

        // The local connection drops: on the next frame not connected, in no room, OnDisconnected(ClientTimeout).
        // With canRejoin the room and its objects are kept and ReconnectAndRejoin brings them back; else they are gone.
        public static void LoseConnection(bool canRejoin)
        {
            Later(() =>
            {
                Room room = PhotonNetwork.CurrentRoom;
                if (canRejoin)
                    PhotonNetwork.CurrentRoom = null;
                else
                    LeaveRoom();
                LostRoom = canRejoin ? room : null;
                PhotonNetwork.IsConnected = false;
                Call(t => t.OnDisconnected(DisconnectCause.ClientTimeout));
            });
        }

        // Forgets every connection, room, player and pending callback: call it with EngineHost.Reset between tests.
        public static void Reset()
        {
            queue.Clear();
            LeaveRoom();
            WaitingRoom = null;
            PhotonNetwork.IsConnected = false;
            PhotonNetwork.LocalPlayer.ActorNumber = 1;
            ResentReliableCommands = 0;
            prefabName = null;
            lastViewId = 0;
        }

        internal static void Later(Action action)
        {
            if (pump == null)
            {
                pump = new GameObject("PhotonStandIn");
                pump.AddComponent<PhotonStandInPump>();
                UnityEngine.Object.DontDestroyOnLoad(pump);
            }
            queue.Add(new KeyValuePair<float, Action>(Time.unscaledTime, action));
        }

        // Runs, in order, every operation queued on an earlier frame; those they queue wait for the next frame.
        internal static void Pump()
        {
            while (queue.Count > 0 && queue[0].Key < Time.unscaledTime)
            {
                Action action = queue[0].Value;
                queue.RemoveAt(0);
                action();
            }
        }

        internal static void Call(Action<MonoBehaviourPunCallbacks> callback)
        {
            Targets.RemoveAll(t => t == null);
            foreach (MonoBehaviourPunCallbacks target in Targets.ToArray())
                callback(target);
        }

        internal static void JoinWaitingRoom()
        {
            Room room = WaitingRoom;
            WaitingRoom = null;
            Remote = room.Players[0];
            RemoteObject = null;
            PhotonNetwork.LocalPlayer.ActorNumber = Remote.ActorNumber + 1;
            room.Players.Add(PhotonNetwork.LocalPlayer);
            PhotonNetwork.CurrentRoom = room;
            Call(t => t.OnJoinedRoom());
        }

        internal static GameObject Spawn(string name, Player owner)
        {
            prefabName = name;
            GameObject prefab = null;
            foreach (UnityEngine.Object o in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
                if (o.name == name && !spawned.Contains((GameObject)o))
                    prefab = (GameObject)o;
            if (prefab == null)
            {
                Debug.LogError("PhotonNetwork.Instantiate: no object named " + name);
                return null;
            }
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            PhotonView view = go.AddComponent<PhotonView>();
            view.Owner = owner;
            view.InstantiationId = owner.ActorNumber * 1000 + ++lastViewId;
            spawned.Add(go);
            if (owner == PhotonNetwork.LocalPlayer && Remote != null && RemoteObject == null)
                RemoteObject = Spawn(name, Remote);
            return go;
        }

        // Leaving a room destroys the networked objects made in it, the remote player's too.
        internal static void LeaveRoom()
        {
            PhotonNetwork.CurrentRoom = null;
            LostRoom = null;
            Remote = null;
            RemoteObject = null;
            foreach (GameObject go in spawned)
                if (go != null)
                    UnityEngine.Object.Destroy(go);
            spawned.Clear();
        }
    }

    // The hidden object that pumps the queue each frame; it survives scene loads.
    class PhotonStandInPump : MonoBehaviour
    {
        void Update()
        {
            PhotonStandIn.Pump();
        }
    }
}
