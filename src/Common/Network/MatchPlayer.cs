/*
 * Holds one match participant's profile, four elf slots (type id and name each) and match status
 * fields, and copies them across Photon PUN. The writing side pushes every field into the stream,
 * and receiving clients read them back in the same order, overwriting their local copies.
 */
using UnityEngine;

namespace Common.Network
{
    public class MatchPlayer : Photon.Pun.MonoBehaviourPun, Photon.Pun.IPunObservable
    {
        public string userName;
        public int userLevel;
        public int userScore;

        public int elf01TypeId;
        public int elf02TypeId;
        public int elf03TypeId;
        public int elf04TypeId;

        public string elf01Name;
        public string elf02Name;
        public string elf03Name;
        public string elf04Name;

        public int xCode;
        public int processState;
        public bool isSurrender;

        /// <summary>
        /// The interface is implemented explicitly, so this method is reachable only through
        /// IPunObservable, which is how a PhotonView calls the components it observes.
        /// </summary>
        void Photon.Pun.IPunObservable.OnPhotonSerializeView(Photon.Pun.PhotonStream stream, Photon.Pun.PhotonMessageInfo info)
        {
            // IsWriting is true on the client that owns the view; every other client takes the
            // reading branch.
            if (stream.IsWriting)
            {
                stream.SendNext(userName);
                stream.SendNext(userLevel);
                stream.SendNext(userScore);
                stream.SendNext(elf01TypeId);
                stream.SendNext(elf02TypeId);
                stream.SendNext(elf03TypeId);
                stream.SendNext(elf04TypeId);
                stream.SendNext(elf01Name);
                stream.SendNext(elf02Name);
                stream.SendNext(elf03Name);
                stream.SendNext(elf04Name);
                stream.SendNext(xCode);
                stream.SendNext(processState);
                stream.SendNext(isSurrender);
            }
            else
            {
                // Values arrive by position only, so reads must match the SendNext order and types
                // exactly; adding or reordering a field on one side shifts every later value and
                // makes these casts throw InvalidCastException.
                userName = (string)stream.ReceiveNext();
                userLevel = (int)stream.ReceiveNext();
                userScore = (int)stream.ReceiveNext();
                elf01TypeId = (int)stream.ReceiveNext();
                elf02TypeId = (int)stream.ReceiveNext();
                elf03TypeId = (int)stream.ReceiveNext();
                elf04TypeId = (int)stream.ReceiveNext();
                elf01Name = (string)stream.ReceiveNext();
                elf02Name = (string)stream.ReceiveNext();
                elf03Name = (string)stream.ReceiveNext();
                elf04Name = (string)stream.ReceiveNext();
                xCode = (int)stream.ReceiveNext();
                processState = (int)stream.ReceiveNext();
                isSurrender = (bool)stream.ReceiveNext();
            }
        }
    }
}
