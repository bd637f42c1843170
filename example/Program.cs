using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The engine's part: starts the game server stand-in, registers the scenes and prefabs, puts
// FirstScene on an object, steps frames and reads typed commands from standard input.
public static class Program
{
    public static void Main(string[] args)
    {
        GameServer server = null;
        if (!args.Contains("--offline") && Environment.GetEnvironmentVariable("GAME_SERVER") == null)
        {
            server = new GameServer();
            Environment.SetEnvironmentVariable("GAME_SERVER", server.Address);
        }
        Host.Start();
        Host.Frames(90);
        Console.WriteLine("ready: " + SceneManager.GetActiveScene().name);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            try
            {
                Console.WriteLine(Host.Command(line));
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + (ex.InnerException ?? ex).Message);
            }
        }
        server?.Dispose();
    }
}
