// Stand-in for the Unity engine (not rebuilt): asset bundles. A bundle file here is a small JSON object naming the bundle
// ("AssetBundle") and, in a manifest bundle, each bundle's hash ("AssetBundleManifest": {bundle name: 32 hex digits}).
// A bundle's assets are the prefabs the start registers under "<bundle name>/<asset name>"; a manifest bundle's asset
// "AssetBundleManifest" is its manifest. A bundle loads from a file (LoadFromFile), from its bytes (LoadFromMemory) or
// from a download (UnityWebRequestAssetBundle, which really sends). A download asked with a hash is kept in the cache
// (Caching, in memory): a later download of the same bundle and hash is taken from there without sending.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        AssetBundleManifest manifest;

        /// <summary>The bundle the bytes hold; null (and an error logged) if they hold none.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            var bundle = new AssetBundle();
            try
            {
                using (JsonDocument file = JsonDocument.Parse(binary ?? new byte[0]))
                {
                    bundle.name = file.RootElement.GetProperty("AssetBundle").GetString();
                    if (file.RootElement.TryGetProperty("AssetBundleManifest", out JsonElement hashes))
                    {
                        var manifest = new Dictionary<string, Hash128>();
                        foreach (JsonProperty entry in hashes.EnumerateObject()) manifest[entry.Name] = Hash128.Parse(entry.Value.GetString());
                        bundle.manifest = new AssetBundleManifest(manifest) { name = "AssetBundleManifest" };
                    }
                }
            }
            catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException || e is ArgumentException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
                return null;
            }
            // Unity logs an error and returns null when a bundle of the same name is already
            // loaded; this stub loads the duplicate too.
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
            return LoadFromMemory(File.ReadAllBytes(path));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!loaded.Contains(this)) return null;
            if (typeof(T) == typeof(AssetBundleManifest)) return name == "AssetBundleManifest" ? manifest as T : null;
            return EngineHost.LoadPrefab(this.name + "/" + name) as T;
        }

        /// <summary>
        /// The flag is ignored: Unity, given true, also destroys the objects loaded from the
        /// bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) => loaded.Remove(this);

        /// <summary>
        /// The flag is ignored here too, unlike Unity.
        /// </summary>
        public static void UnloadAllAssetBundles(bool unloadAllObjects) => loaded.Clear();
    }

    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, Hash128> hashes;

        internal AssetBundleManifest(Dictionary<string, Hash128> hashes)
        {
            this.hashes = hashes;
        }

        /// <summary>The bundle's hash; an invalid one if the manifest names no such bundle.</summary>
        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            Hash128 hash;
            return hashes.TryGetValue(assetBundleName, out hash) ? hash : default;
        }
    }

    public struct Hash128 : IEquatable<Hash128>
    {
        readonly ulong high, low;

        Hash128(ulong high, ulong low)
        {
            this.high = high;
            this.low = low;
        }

        public bool isValid => high != 0 || low != 0;

        /// <summary>From 32 hex digits; an invalid hash if the text is not that.</summary>
        public static Hash128 Parse(string hashString)
        {
            ulong high, low;
            if (hashString == null || hashString.Length != 32
                || !ulong.TryParse(hashString.Substring(0, 16), System.Globalization.NumberStyles.HexNumber, null, out high)
                || !ulong.TryParse(hashString.Substring(16), System.Globalization.NumberStyles.HexNumber, null, out low))
                return default;
            return new Hash128(high, low);
        }

        public bool Equals(Hash128 other) => high == other.high && low == other.low;
        public override bool Equals(object obj) => obj is Hash128 other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(high, low);
        public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
        public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
        public override string ToString() => high.ToString("x16") + low.ToString("x16");
    }

    /// <summary>The downloaded bundles kept by their name and hash, for the run.</summary>
    public static class Caching
    {
        static readonly Dictionary<string, Dictionary<Hash128, byte[]>> kept = new Dictionary<string, Dictionary<Hash128, byte[]>>();

        public static void GetCachedVersions(string assetBundleName, List<Hash128> outCachedVersions)
        {
            outCachedVersions.Clear();
            Dictionary<Hash128, byte[]> versions;
            if (kept.TryGetValue(assetBundleName, out versions)) outCachedVersions.AddRange(versions.Keys);
        }

        public static bool ClearCache()
        {
            kept.Clear();
            return true;
        }

        internal static void Keep(string assetBundleName, Hash128 hash, byte[] bundle)
        {
            Dictionary<Hash128, byte[]> versions;
            if (!kept.TryGetValue(assetBundleName, out versions)) kept[assetBundleName] = versions = new Dictionary<Hash128, byte[]>();
            versions[hash] = bundle;
        }

        internal static byte[] Find(string assetBundleName, Hash128 hash)
        {
            Dictionary<Hash128, byte[]> versions;
            byte[] bundle;
            return kept.TryGetValue(assetBundleName, out versions) && versions.TryGetValue(hash, out bundle) ? bundle : null;
        }
    }
}

namespace UnityEngine.Networking
{
    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, default), null);

        /// <summary>Kept in the cache under the bundle's file name (the last part of its address) and the hash.</summary>
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, hash), null);
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string cacheName;
        readonly Hash128 hash;
        AssetBundle bundle;
        bool opened;

        /// <summary>
        /// The crc never reaches here: Unity fails the request when a nonzero crc does not match
        /// the download, and this stub never checks.
        /// </summary>
        internal DownloadHandlerAssetBundle(string uri, Hash128 hash)
        {
            string path = Uri.UnescapeDataString((uri ?? string.Empty).Split('?')[0]);
            cacheName = path.Substring(path.LastIndexOf('/') + 1);
            this.hash = hash;
        }

        internal override byte[] Cached() => hash.isValid ? Caching.Find(cacheName, hash) : null;

        /// <summary>The bundle the request got (a download asked with a hash is kept in the cache); null if the server
        /// refused it. As Unity, a request that could not reach the server throws its error.</summary>
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            if (www.isNetworkError) throw new InvalidOperationException(www.error);
            var handler = www.downloadHandler as DownloadHandlerAssetBundle;
            if (handler == null || !www.isDone || www.isHttpError) return null;
            if (!handler.opened)
            {
                handler.opened = true;
                handler.bundle = AssetBundle.LoadFromMemory(handler.data);
                if (handler.bundle != null && handler.hash.isValid) Caching.Keep(handler.cacheName, handler.hash, handler.data);
            }
            return handler.bundle;
        }
    }
}
