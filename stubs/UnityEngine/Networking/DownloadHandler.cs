// Stand-in for the Unity engine: DownloadHandler, the body a UnityWebRequest received.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];

        public string text => Encoding.UTF8.GetString(data);
    }
}
