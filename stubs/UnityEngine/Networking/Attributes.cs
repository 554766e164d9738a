// Stand-in for the Unity engine: UNet's [Command] and [ClientRpc] markers on a NetworkBehaviour's methods.
using System;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }
}
