// Stand-in for the game engine (UnityEngine.Networking): UnityWebRequest, a real HTTP GET on a background task;
// the game server's host names go to the address in GAME_SERVER, every other host is unreachable
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient();

        Task task;
        double sentAt;
        readonly System.Diagnostics.Stopwatch sinceSent = new System.Diagnostics.Stopwatch();

        public string url { get; private set; }
        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler();
        public string error { get; private set; }

        // Answers are read on the main thread. A look waits for the answer until the real time since
        // the request reaches the frame time since it plus a second: an answer within that second
        // lands on the first frame that looks (for WWW the frame after the request), so runs repeat;
        // a slower one on a later frame; and while a server does not answer, the frame clock runs on
        // at about real time, so the time-outs counted on it fire.
        public bool isDone
        {
            get
            {
                if (task == null) return false;
                return task.Wait(TimeSpan.FromSeconds(Math.Max(0, 1 + Time.clock - sentAt - sinceSent.Elapsed.TotalSeconds)));
            }
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        public void SendWebRequest()
        {
            sentAt = Time.clock;
            sinceSent.Start();
            task = Task.Run(Send);
        }

        async Task Send()
        {
            try
            {
                Uri target = Route(new Uri(url));
                if (target == null)
                {
                    error = "Cannot resolve destination host";
                    return;
                }
                using (var response = await client.GetAsync(target))
                {
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                    if ((int)response.StatusCode >= 400) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
        }

        // Host names of the game server go to the stand-in named by GAME_SERVER (same path and query).
        // Without it, and for any other host but this machine, there is no network.
        static Uri Route(Uri uri)
        {
            if (uri.Host.EndsWith("puzzle-service.example", StringComparison.OrdinalIgnoreCase))
            {
                string server = Environment.GetEnvironmentVariable("GAME_SERVER");
                return string.IsNullOrEmpty(server) ? null : new Uri(new Uri(server), uri.PathAndQuery);
            }
            return uri.IsLoopback ? uri : null;
        }
    }
}
