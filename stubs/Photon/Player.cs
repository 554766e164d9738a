// Stand-in for Photon PUN (Realtime): a player in a room; made only by the stand-in.
namespace Photon.Realtime
{
    public class Player
    {
        public int ActorNumber { get; internal set; }
        public string NickName { get; internal set; }
        public string UserId { get; internal set; }
        // Left the room; its objects stay while the room keeps its slot (PlayerTtl).
        public bool IsInactive { get; internal set; }

        public bool IsMasterClient
        {
            get
            {
                Room room = Photon.Pun.PhotonNetwork.CurrentRoom;
                return room != null && room.MasterClientId == ActorNumber;
            }
        }

        internal Player(int actorNumber, string nickName, string userId)
        {
            ActorNumber = actorNumber;
            NickName = nickName;
            UserId = userId;
        }
    }
}
