// The start: the engine host's part. Registers the scene builders, loads the scene named on the command line
// (default Home), then passes each line of standard input on to the game, as a player's clicks reach it in Unity.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Home");
        string line, shown = "";
        do
        {
            // The host shows which scene is open, as the editor's title does.
            if (EngineHost.ActiveScene != shown) Console.WriteLine("Scene: " + (shown = EngineHost.ActiveScene));
            line = Console.ReadLine();
            if (line != null) Commands.Run(line);
        } while (line != null);
        PlayerPrefs.Save();
        return 0;
    }
}
