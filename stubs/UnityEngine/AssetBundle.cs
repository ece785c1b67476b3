// Stand-in for the Unity engine (not rebuilt): asset bundles. A bundle is known by its name; its assets are the prefabs
// the start registers under "<bundle name>/<asset name>". A bundle loads from a file that is there (LoadFromFile), or
// from a download that succeeded (UnityWebRequestAssetBundle, which really sends). No bundle is downloaded with a
// version, so the cache holds none.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        internal static AssetBundle Load(string bundleName)
        {
            var bundle = new AssetBundle { name = bundleName };
            loaded.Add(bundle);
            return bundle;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return Load(Path.GetFileName(path));
        }

        public T LoadAsset<T>(string name) where T : Object => loaded.Contains(this) ? EngineHost.LoadPrefab(this.name + "/" + name) as T : null;

        public static void UnloadAllAssetBundles(bool unloadAllObjects) => loaded.Clear();
    }

    public class AssetBundleManifest : Object { }

    public struct Hash128 { }

    public static class Caching
    {
        public static void GetCachedVersions(string assetBundleName, List<Hash128> outCachedVersions) => outCachedVersions.Clear();

        public static bool ClearCache() => true;
    }
}

namespace UnityEngine.Networking
{
    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(), null);
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        /// <summary>The bundle the request got, named as the last part of its address; null if it failed.</summary>
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            if (!www.isDone || www.isNetworkError || www.isHttpError) return null;
            string path = System.Uri.UnescapeDataString(www.url.Split('?')[0]);
            return AssetBundle.Load(path.Substring(path.LastIndexOf('/') + 1));
        }
    }
}
