using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets its own PlayerPrefs file and a fresh world, with the start's builders registered and the same random draws.</summary>
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// One prefs file per test, so no test reads what another saved.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), $"test-{Guid.NewGuid():N}.prefs.json");

    protected SceneTest()
    {
        // Redirected before the reset, so the fresh world reads this empty file.
        PlayerPrefs.Path = prefs;
        EngineHost.Reset();
        // A fixed seed, so quest rolls and other draws are the same on every run.
        UnityEngine.Random.InitState(7);
        Scenes.Register();
    }

    /// <summary>Loads a scene made by the given builder, as the start loads a registered scene.</summary>
    protected static void Load(Action build)
    {
        EngineHost.RegisterScene("Test", build);
        SceneManager.LoadScene("Test");
    }

    protected static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        // False keeps the child's local position instead of its world one.
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    GameServer.Server server;

    /// <summary>Starts the game server stand-in on a free loopback port and points the game at it.</summary>
    protected GameServer.Server StartServer()
    {
        // Port 0 lets the system choose a free port.
        server = GameServer.Server.Start(0);
        // The game reads the server address from here; Dispose clears it.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        return server;
    }

    /// <summary>Loads the campaign level as the level choice does, and runs its first frames.</summary>
    protected static void Play(int level = 1)
    {
        GameManager.levelScene = level;
        GameManager.difficultLevelCampaign = 0;
        // Reseeded, so the level's draws do not depend on earlier draws in the test.
        UnityEngine.Random.InitState(7);
        SceneManager.LoadScene("Loading");
        EngineHost.Run(0.1f);
    }

    /// <summary>Signs in as that player, as the game's sign-in leaves GAMESTATE.</summary>
    protected static void As(string userId, string name)
    {
        GAMESTATE.user_id = userId;
        GAMESTATE.name = name;
    }

    /// <summary>Sends a request with its ok and error callbacks, runs frames for the answer, and gives what came back.</summary>
    protected static (bool ok, string error) Send(Action<Action<bool>, Action<string>> request)
    {
        // Stays null unless a callback runs within the frames, which the assert reports as no
        // answer.
        bool? ok = null;
        string error = null;
        request(r => ok = r, e => error = e);
        EngineHost.Run(0.1f);
        Assert.True(ok.HasValue, "no answer");
        return (ok.Value, error);
    }

    /// <summary>Runs a line of the start and frames for its answer, and returns what the game logged meanwhile.</summary>
    protected static string Line(string line) => Log(() =>
    {
        Commands.Run(line);
        EngineHost.Run(0.1f);
    });

    /// <summary>Runs the action and returns what the game logged meanwhile.</summary>
    protected static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    public void Dispose()
    {
        // The world is reset before its prefs file is deleted, and the server address is cleared,
        // so the next test starts without either.
        EngineHost.Reset();
        File.Delete(prefs);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        server?.Dispose();
    }
}
