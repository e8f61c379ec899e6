// Stand-in for UnityEngine.Caching and CachedAssetBundle (Unity engine): downloaded asset bundles kept on disk by
// name and hash, each version a folder <temporaryCachePath>/bundle-cache/<name>/<hash>/ holding the bundle's files
// (and, in ".bundle-name", the bundle's own name when its zip had one top-level folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct CachedAssetBundle
    {
        public CachedAssetBundle(string name, Hash128 hash)
        {
            this.name = name;
            this.hash = hash;
        }

        public string name { get; set; }
        public Hash128 hash { get; set; }
    }

    public static partial class Caching
    {
        static string Root => Path.Combine(Application.temporaryCachePath, "bundle-cache");

        /// <summary>
        /// Fixed at true in this stub, where Unity reports false until its cache system is ready.
        /// </summary>
        public static bool ready => true;

        /// <summary>
        /// Returns true even when nothing was there to delete and without checking whether a cached
        /// bundle is in use, unlike Unity, whose ClearCache returns false when the cache is in use.
        /// </summary>
        public static bool ClearCache()
        {
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
            return true;
        }

        public static bool ClearAllCachedVersions(string assetBundleName)
        {
            var dir = Path.Combine(Root, assetBundleName);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            return true;
        }

        public static bool ClearCachedVersion(string assetBundleName, Hash128 hash)
        {
            var dir = Folder(assetBundleName, hash);
            if (!Directory.Exists(dir)) return false;
            Directory.Delete(dir, true);
            return true;
        }

        public static bool IsVersionCached(string url, Hash128 hash) => IsVersionCached(new CachedAssetBundle(NameFromUrl(url), hash));
        public static bool IsVersionCached(CachedAssetBundle cachedBundle) => Directory.Exists(Folder(cachedBundle.name, cachedBundle.hash));

        public static void GetCachedVersions(string assetBundleName, List<Hash128> outCachedVersions)
        {
            outCachedVersions.Clear();
            var dir = Path.Combine(Root, assetBundleName);
            if (!Directory.Exists(dir)) return;
            foreach (var sub in Directory.GetDirectories(dir).OrderBy(d => Directory.GetCreationTimeUtc(d)))
            {
                var hashText = Path.GetFileName(sub);
                if (hashText.Length == 32 && hashText.All(Uri.IsHexDigit)) outCachedVersions.Add(Hash128.Parse(hashText));
            }
        }

        internal static AssetBundle Load(string name, Hash128 hash)
        {
            var folder = Folder(name, hash);
            var nameFile = Path.Combine(folder, ".bundle-name");
            return AssetBundle.FromFolder(folder, File.Exists(nameFile) ? File.ReadAllText(nameFile) : name);
        }

        internal static string Folder(string name, Hash128 hash) => Path.Combine(Root, name, hash.ToString());

        // Unity names a bundle cached from a URL after the last part of the URL's path.
        internal static string NameFromUrl(string url)
        {
            var path = url.Split('?', '#')[0].TrimEnd('/');
            return path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1);
        }

        // Stores a downloaded bundle (a zip) as a cached version; false if the data is not a bundle.
        internal static bool Store(string name, Hash128 hash, byte[] zip)
        {
            var files = AssetBundle.ReadZip(zip, out var bundleName);
            if (files == null) return false;
            var target = Folder(name, hash);
            var temp = target + ".part";
            if (Directory.Exists(temp)) Directory.Delete(temp, true);
            foreach (var (path, data) in files)
            {
                var file = Path.Combine(temp, path);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, data);
            }
            Directory.CreateDirectory(temp);
            if (bundleName != null) File.WriteAllText(Path.Combine(temp, ".bundle-name"), bundleName);
            if (Directory.Exists(target)) Directory.Delete(target, true);
            Directory.Move(temp, target);
            return true;
        }
    }
}
