// Stand-in for Photon PUN: PhotonView, added by PhotonNetwork.Instantiate to each networked object.
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonView : MonoBehaviour
    {
        public int InstantiationId { get; internal set; }
        public Player Owner { get; internal set; }

        public bool IsMine { get { return Owner == PhotonNetwork.LocalPlayer; } }
        public bool IsOwnerActive { get { return Owner != null && !Owner.IsInactive; } }
    }
}
