// Stand-in for the game engine (UnityEngine.Networking): DownloadHandler, the body of an answer
namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); } }
    }
}
