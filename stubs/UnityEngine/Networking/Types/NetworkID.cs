// Stand-in for the Unity engine: UNet's NetworkID, the id of a matchmaker match.
namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong
    {
        Invalid = ulong.MaxValue
    }
}
