// Stand-in for Photon PUN (Realtime): the user id sent when connecting.
namespace Photon.Realtime
{
    public class AuthenticationValues
    {
        public string UserId { get; set; }

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }
    }
}
