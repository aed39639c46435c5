/*
 * Base for every test class: before each test it sends console output to a buffer, clears the
 * proxy variable and the temporary save folder, and boots the game. Helpers then feed text
 * commands to Program.Run and find scene objects by name. Tests run one at a time because the
 * console, environment variables and engine state are shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the example as a player starts it, and reads what the scripts print.
public abstract class Game : IDisposable
{
    readonly StringWriter output = new StringWriter();
    WebApplication server;

    protected Game()
    {
        Console.SetOut(output);
        Environment.SetEnvironmentVariable("HTTP_PROXY", null);
        string saves = Path.Combine(Path.GetTempPath(), "game-tests");
        if (Directory.Exists(saves))
        {
            Directory.Delete(saves, true);
        }
        Program.Boot(saves);
    }

    protected void startServer()
    {
        // Port 0 lets the system choose a free port; the address actually bound is read back from
        // Urls after Start.
        server = GameServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
        server.Start();
        Environment.SetEnvironmentVariable("HTTP_PROXY", server.Urls.First());
    }

    public void Dispose()
    {
        // Only tests that called startServer have a server to stop.
        server?.StopAsync().Wait();
        Environment.SetEnvironmentVariable("HTTP_PROXY", null);
    }

    protected static void run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    protected string printed => output.ToString();

    protected static GameObject find(string name) => GameObject.Find(name);

    protected static T find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static string text(string name) => find<UILabel>(name).text;

    // The menu, after the splash; with a name given, the name panel is gone.
    protected static void menu(string userName = "Driver")
    {
        PlayerPrefs.SetString("UserName", userName);
        run("wait 2.1");
    }

    // The game scene with the first level loaded.
    protected static void game()
    {
        menu();
        Application.LoadLevel(2);
        run("wait 0.2");
    }

    protected static void finishLevel()
    {
        run("drive 0 8", "hit Checkpoint(Clone)", "hit Checkpoint(Clone)", "drive 0 0", "wait 1.2");
    }
}
