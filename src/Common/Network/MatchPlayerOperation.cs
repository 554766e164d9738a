/*
 * Replicates one operation on an elf over Photon PUN: which elf, which action, a move offset and a
 * finished flag, written by the owner and read back by other clients.
 */
using UnityEngine;

namespace Common.Network
{
    public class MatchPlayerOperation : Photon.Pun.MonoBehaviourPun, Photon.Pun.IPunObservable
    {
        public int elfIndex;
        public int actionId;
        public int moveX;
        public int moveY;
        public bool isFinished;

        void Photon.Pun.IPunObservable.OnPhotonSerializeView(Photon.Pun.PhotonStream stream, Photon.Pun.PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                stream.SendNext(elfIndex);
                stream.SendNext(actionId);
                stream.SendNext(moveX);
                stream.SendNext(moveY);
                stream.SendNext(isFinished);
            }
            else
            {
                // The reads follow the write order exactly; the final value is cast to bool, so a
                // mismatch there throws.
                elfIndex = (int)stream.ReceiveNext();
                actionId = (int)stream.ReceiveNext();
                moveX = (int)stream.ReceiveNext();
                moveY = (int)stream.ReceiveNext();
                isFinished = (bool)stream.ReceiveNext();
            }
        }
    }
}
