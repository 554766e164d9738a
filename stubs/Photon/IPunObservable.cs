// Stand-in for Photon PUN: IPunObservable, PhotonStream (a queue of values) and PhotonMessageInfo.
using System.Collections.Generic;

namespace Photon.Pun
{
    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public class PhotonStream
    {
        readonly Queue<object> data;

        public bool IsWriting { get; private set; }

        public PhotonStream(bool write, object[] incomingData)
        {
            IsWriting = write;
            data = new Queue<object>(incomingData ?? new object[0]);
        }

        public void SendNext(object obj)
        {
            // Adds even in read mode, whereas PUN logs an error and stores nothing then.
            data.Enqueue(obj);
        }

        public object ReceiveNext()
        {
            return data.Dequeue();
        }

        public object[] ToArray()
        {
            return data.ToArray();
        }
    }

    public struct PhotonMessageInfo
    {
    }
}
