using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets its own PlayerPrefs file and a fresh world, with the start's builders registered.</summary>
public abstract class SceneTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), $"test-{Guid.NewGuid():N}.prefs.json");

    protected SceneTest()
    {
        PlayerPrefs.Path = prefs;
        EngineHost.Reset();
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
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        File.Delete(prefs);
    }
}
