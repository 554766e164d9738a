/*
 * Replicates three integers for an emoji event through Photon PUN, writing them on the owner and
 * reading them in the same order elsewhere.
 */
using UnityEngine;

namespace Common.Network
{
    public class MatchPlayerEmoji : Photon.Pun.MonoBehaviourPun, Photon.Pun.IPunObservable
    {
        public int time;
        public int optionId;
        public int randomOffset;

        void Photon.Pun.IPunObservable.OnPhotonSerializeView(Photon.Pun.PhotonStream stream, Photon.Pun.PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                stream.SendNext(time);
                stream.SendNext(optionId);
                stream.SendNext(randomOffset);
            }
            else
            {
                // This order has to match the three SendNext calls, or values land in the wrong
                // fields.
                time = (int)stream.ReceiveNext();
                optionId = (int)stream.ReceiveNext();
                randomOffset = (int)stream.ReceiveNext();
            }
        }
    }
}
