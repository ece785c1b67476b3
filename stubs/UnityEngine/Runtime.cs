// Stand-in for the Unity engine (not rebuilt): Time, Debug, Application, Screen, QualitySettings,
// PlayerPrefs (kept in a file), Resources and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta;
        internal static bool inFixedStep;
        internal static float fixedAccumulator;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime { get; private set; }
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            frameDelta = dt * timeScale;
            time += frameDelta;
            timeSinceLevelLoad += frameDelta;
        }

        internal static void Reset()
        {
            time = unscaledTime = timeSinceLevelLoad = frameDelta = unscaledDeltaTime = fixedAccumulator = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxEditor, Android, IPhonePlayer, LinuxPlayer, OSXPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static string version => "1.0";
        public static string identifier => "com.example.spaceshooter";
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability => EngineHost.InternetReachability;
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        /// <summary>As in the editor, the run goes on: what the game saved is written out and the call is logged.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Debug.Log("Application.Quit");
        }
        public static string streamingAssetsPath => System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    }

    public static class SystemInfo
    {
        /// <summary>The device's id, as the host sets it (EngineHost.DeviceId).</summary>
        public static string deviceUniqueIdentifier => EngineHost.DeviceId;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;

        static readonly Dictionary<KeyCode, int> downFrames = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> upFrames = new Dictionary<KeyCode, int>();

        /// <summary>The player presses and releases the key (e.g. the device's Back button, Escape): the next
        /// frame sees it go down, the one after sees it come up.</summary>
        public static void PressKey(KeyCode key)
        {
            downFrames[key] = Time.frameCount + 1;
            upFrames[key] = Time.frameCount + 2;
        }

        public static bool GetKeyDown(KeyCode key) => downFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => upFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;

        /// <summary>The player's finger, as Unity reports a touch by mouse button 0: put down at (or moved to) a screen
        /// point and held from then on, or lifted; the next frame sees it go down or up.</summary>
        public static Vector3 mousePosition { get; private set; }
        static bool fingerHeld;
        static int fingerDownFrame = -1, fingerUpFrame = -1;

        public static void TouchAt(Vector3 screenPoint)
        {
            if (!fingerHeld) fingerDownFrame = Time.frameCount + 1;
            fingerHeld = true;
            mousePosition = screenPoint;
        }

        public static void Release()
        {
            if (fingerHeld) fingerUpFrame = Time.frameCount + 1;
            fingerHeld = false;
        }

        public static bool GetMouseButtonDown(int button) => button == 0 && fingerDownFrame == Time.frameCount;
        public static bool GetMouseButton(int button) => button == 0 && fingerHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && fingerUpFrame == Time.frameCount;

        internal static void Reset()
        {
            fingerHeld = false;
            fingerDownFrame = fingerUpFrame = -1;
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class AudioListener
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }

    /// <summary>The Android bridge, for a device with nothing on it beyond the game: every object the game asks
    /// for is there, lists are empty, values are their defaults.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Make<T>();
        public T Get<T>(string fieldName) => Make<T>();
        internal static T Make<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) => Make<T>();
    }

    /// <summary>Kept in a JSON file: its path is the PLAYERPREFS_FILE setting (default PlayerPrefs.json),
    /// or what the host sets in <see cref="Path"/>, so that tests and runs keep their own.</summary>
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, JsonElement> values;
        static bool dirty;

        public static string Path
        {
            get => path ??= Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json";
            set { path = value; values = null; }
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(Path)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path))
                    : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        internal static void Reload() => values = null;

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            dirty = true;
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => dirty |= Values.Remove(key);
        public static void DeleteAll() { Values.Clear(); dirty = true; }

        public static void Save()
        {
            if (!dirty || values == null) return;
            File.WriteAllText(Path, JsonSerializer.Serialize(values));
            dirty = false;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Material : Object { }

    public static class Resources
    {
        /// <summary>Text from Resources/ beside the program; prefabs from the builders the start registers.</summary>
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                GameObject prefab = EngineHost.LoadPrefab(path);
                if (prefab != null || type == typeof(GameObject)) return prefab;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", System.IO.Path.GetDirectoryName(path) ?? "");
                string name = System.IO.Path.GetFileName(path);
                if (!Directory.Exists(dir)) return null;
                foreach (string file in Directory.GetFiles(dir, name + ".*"))
                    if (System.IO.Path.GetFileNameWithoutExtension(file) == name)
                        return new TextAsset { name = name, text = File.ReadAllText(file) };
                return null;
            }
            // Missing art: a blank placeholder of the asked type.
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = path;
            return blank;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Destroys the scene's objects (not those kept with DontDestroyOnLoad) and builds the named
        /// scene with the builder the start registered; called during a frame, it happens at the frame's end.</summary>
        public static void LoadScene(string sceneName) => EngineHost.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = EngineHost.ActiveScene };
    }
}
