// Stand-in for Photon PUN (Realtime): options for CreateRoom, held as given.
namespace Photon.Realtime
{
    public class RoomOptions
    {
        public byte MaxPlayers;
        public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
        public int PlayerTtl;
        public int EmptyRoomTtl;
        public bool PublishUserId;
    }
}
