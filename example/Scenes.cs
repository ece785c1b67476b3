// The scene and prefab builders: each scene's root objects and components, as the Unity scene would hold them.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Home", () => { });
    }
}
