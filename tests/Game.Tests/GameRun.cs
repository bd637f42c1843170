using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Pelvavik;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game started once in this process the way the host starts it (with the game server
// stand-in), and the host program run as a separate process for what needs a fresh start.
public static class GameRun
{
    static bool started;
    public static string DataPath { get; private set; }

    // Started and on the Home screen with no screen over it.
    public static void Home()
    {
        if (!started)
        {
            started = true;
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
            var server = new GameServer();
            Environment.SetEnvironmentVariable("GAME_SERVER", server.Address);
            Host.Start();
            Host.Frames(90);
        }
        if (SceneManager.GetActiveScene().name != LocalGlobalSetting.SCENE_HOME || Host.ViewStack().LastOrDefault() != "Home")
        {
            PelvavikSceneManager.DelayLoadToHome(0, true);
            Host.Frames(30);
        }
    }

    public static string Top()
    {
        return Host.ViewStack().LastOrDefault();
    }

    public static T View<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();
    }

    // Runs the host program with these typed commands in a data folder of its own; gives what it printed.
    public static string Program(string dataPath, bool offline, params string[] commands)
    {
        return Program(dataPath, offline, null, commands);
    }

    // The same with the game server at this address instead of the program's own stand-in.
    public static string Program(string dataPath, bool offline, string server, string[] commands)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"" + (offline ? " --offline" : ""))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["GAME_DATA_PATH"] = dataPath;
        info.Environment.Remove("GAME_SERVER");
        if (server != null) info.Environment["GAME_SERVER"] = server;
        using var p = System.Diagnostics.Process.Start(info);
        var err = p.StandardError.ReadToEndAsync();
        foreach (var c in commands) p.StandardInput.WriteLine(c);
        p.StandardInput.WriteLine("quit");
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output;
    }
}
