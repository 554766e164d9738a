// Stand-in for Photon PUN (Realtime): RoomInfo and Room, kept in this process only.
using System.Collections.Generic;

namespace Photon.Realtime
{
    public class RoomInfo
    {
        public string Name { get; internal set; }
    }

    public class Room : RoomInfo
    {
        internal readonly List<Player> Players = new List<Player>();

        public byte PlayerCount { get { return (byte)Players.Count; } }
        public bool IsVisible { get; set; } = true;
        public int MasterClientId { get; internal set; }
        // Stored as the creator gave them; no lobby reads them, as no other rooms exist.
        public ExitGames.Client.Photon.Hashtable CustomProperties { get; internal set; }

        internal Room(string name, Player master)
        {
            Name = name;
            Players.Add(master);
            MasterClientId = master.ActorNumber;
        }
    }
}
