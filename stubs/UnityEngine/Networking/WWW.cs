// Stand-in for the game engine (UnityEngine): WWW, the old HTTP GET; as a yield instruction it waits until done
using System;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly Networking.UnityWebRequest request;
        // As on a device, an answer comes at the earliest on the frame after the request.
        readonly int startFrame = Time.frameCount;

        public WWW(string url)
        {
            request = Networking.UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public string error { get { return request.isDone ? request.error : null; } }
        public string text { get { return request.isDone ? request.downloadHandler.text ?? "" : ""; } }
        public byte[] bytes { get { return request.isDone ? request.downloadHandler.data ?? new byte[0] : new byte[0]; } }
        public override bool keepWaiting { get { return Time.frameCount == startFrame || !request.isDone; } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
    }
}
