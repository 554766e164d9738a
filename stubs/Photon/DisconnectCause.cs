// Stand-in for Photon PUN (Realtime): why OnDisconnected was called.
namespace Photon.Realtime
{
    public enum DisconnectCause
    {
        DisconnectByClientLogic,
        ClientTimeout
    }
}
