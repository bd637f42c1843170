// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that answers the game catalogue
// (gameconfig), the settings (settings_v3) and the section files from the data files beside it;
// "no update" to a game that sends the version it already holds.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

public class GameServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string dataDir;

    public string Address { get; private set; }

    public GameServer(string dataDir = null)
    {
        this.dataDir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "GameServer", "data");
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Address = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(Address + "/");
        listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            Answer(ctx);
        }
    }

    void Answer(HttpListenerContext ctx)
    {
        // /api/puzzlebox/gameconfig -> gameconfig.json, /api/puzzlebox/settings_v3 -> settings_v3.json,
        // anything else by its file name from sections/.
        string name = Path.GetFileName(ctx.Request.Url.AbsolutePath);
        string path = Path.Combine(dataDir, name + ".json");
        if (!File.Exists(path)) path = Path.Combine(dataDir, "sections", name);
        var res = ctx.Response;
        try
        {
            byte[] body = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            // A game that already holds the file's version (dv for the catalogue, version for the
            // settings) is told there is no update: code 200 and no data.
            string held = ctx.Request.QueryString["dv"] ?? ctx.Request.QueryString["version"];
            if (held != null && path.EndsWith(".json") && held == (string)JObject.Parse(Encoding.UTF8.GetString(body))["data"]["version"])
                body = Encoding.UTF8.GetBytes("{\"code\":200,\"msg\":\"ok\",\"data\":null}");
            res.StatusCode = File.Exists(path) ? 200 : 404;
            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
        }
        finally
        {
            res.Close();
        }
    }

    public void Dispose()
    {
        listener.Close();
    }
}
