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

        public string url { get; private set; }
        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler();
        public string error { get; private set; }

        // Answers are read on the main thread; the first look waits for the answer, so the frame on
        // which a request ends does not hang on the machine's speed and runs repeat.
        public bool isDone
        {
            get
            {
                if (task == null) return false;
                task.Wait();
                return true;
            }
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        public void SendWebRequest() { task = Task.Run(Send); }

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
