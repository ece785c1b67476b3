// Stand-in for the game's file storage (not rebuilt): the asset bundle files the game downloads, at the storage's
// download address /v0/b/<bucket>/o/AssetBundle%2F<platform>%2F<bundle>. Each platform has its bundles and its manifest
// bundle (named after the platform) with each bundle's hash, in the engine stand-in's bundle format.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class AssetBundles
    {
        /// <summary>The bundles past the game's built-in content: the boss previews and the boss and level prefabs.</summary>
        public static readonly string[] Names = { "pack0", "pack1", "levelboss1plus", "levelboss84plus" };

        static readonly string[] Platforms = { "Android", "IOS" };

        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

        public AssetBundles()
        {
            foreach (string platform in Platforms)
            {
                var hashes = new JsonObject();
                foreach (string name in Names)
                {
                    byte[] bundle = Encoding.UTF8.GetBytes(new JsonObject { ["AssetBundle"] = name, ["Platform"] = platform }.ToJsonString());
                    files["AssetBundle/" + platform + "/" + name] = bundle;
                    hashes[name] = Convert.ToHexString(MD5.HashData(bundle)).ToLowerInvariant();
                }
                files["AssetBundle/" + platform + "/" + platform] =
                    Encoding.UTF8.GetBytes(new JsonObject { ["AssetBundle"] = platform, ["AssetBundleManifest"] = hashes }.ToJsonString());
            }
        }

        /// <summary>The file at a storage download address (its path, still escaped); null if there is none.</summary>
        public byte[] Download(string path)
        {
            int objectAt = path.IndexOf("/o/", StringComparison.Ordinal);
            if (!path.StartsWith("/v0/b/", StringComparison.Ordinal) || objectAt < 0) return null;
            byte[] file;
            return files.TryGetValue(Uri.UnescapeDataString(path.Substring(objectAt + 3)), out file) ? file : null;
        }
    }
}
