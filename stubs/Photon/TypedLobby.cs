// Stand-in for Photon PUN (Realtime): lobbies and matchmaking kinds; stored and ignored, as no other rooms are listed.
namespace Photon.Realtime
{
    public enum LobbyType
    {
        SqlLobby
    }

    public enum MatchmakingMode
    {
        FillRoom
    }

    public class TypedLobby
    {
        public string Name;
        public LobbyType Type;

        public TypedLobby(string name, LobbyType type)
        {
            Name = name;
            Type = type;
        }
    }
}
