// Stand-in for Photon PUN (ExitGames.Client.Photon): the Hashtable of room properties.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
    }
}
