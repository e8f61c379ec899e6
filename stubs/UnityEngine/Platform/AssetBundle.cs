// Stand-in for UnityEngine.AssetBundle and AssetBundleCreateRequest (Unity engine): a bundle is a folder of named
// assets, or a zip of one (a single top-level folder in the zip gives the bundle its name). Text files become
// TextAssets, images a Texture2D/Sprite of their pixels, audio an AudioClip, "x.prefab" an empty prefab; the host
// may register prefabs with AssetBundle.RegisterPrefab (the stand-in's own API). Assets are found as Unity does: by
// file name with or without extension, or by the path inside the bundle, ignoring case. As in Unity, a bundle whose name is
// already loaded cannot be loaded again until it is unloaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        static readonly Dictionary<string, Dictionary<string, GameObject>> registered = new Dictionary<string, Dictionary<string, GameObject>>(StringComparer.OrdinalIgnoreCase);

        class Entry
        {
            public string path;
            public Func<byte[]> read;
            public readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        }

        readonly List<Entry> entries = new List<Entry>();

        static AssetBundle() => EngineHost.Resetting += () => { loaded.Clear(); registered.Clear(); };

        AssetBundle() { }

        public static void RegisterPrefab(string bundleName, string assetName, GameObject prefab)
        {
            if (!registered.TryGetValue(bundleName, out var assets))
                registered[bundleName] = assets = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
            assets[assetName] = prefab;
        }

        public static void ClearRegistry() => registered.Clear();

        public static AssetBundle LoadFromFile(string path)
        {
            if (Directory.Exists(path)) return FromFolder(path, Path.GetFileName(path.TrimEnd('/', '\\')));
            if (File.Exists(path)) return FromZip(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path), path);
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(() => LoadFromFile(path));

        public static AssetBundle LoadFromMemory(byte[] binary) => FromZip(binary, "", "memory");

        public static AssetBundleCreateRequest LoadFromStreamAsync(Stream stream)
        {
            // The whole stream is copied in this call, before the request runs. Unity reads from
            // the stream while the bundle loads, so there it must stay open until loading ends.
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            var fallbackName = stream is FileStream fs ? Path.GetFileNameWithoutExtension(fs.Name) : "";
            return new AssetBundleCreateRequest(() => FromZip(bytes.ToArray(), fallbackName, "stream"));
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var bundle in loaded.ToList()) bundle.Unload(unloadAllObjects);
        }

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        public Object LoadAsset(string name, Type type)
        {
            if (registered.TryGetValue(this.name, out var assets) && AssetFiles.WantsPrefab(type)
                && assets.TryGetValue(name, out var prefab) && prefab != null)
                return AssetFiles.FromPrefab(prefab, type);
            var entry = Find(name).FirstOrDefault(e => AssetFiles.Fits(AssetFiles.KindOf(Path.GetExtension(e.path)), type));
            if (entry == null) return null;
            var kind = AssetFiles.CacheKind(type);
            if (!entry.assets.TryGetValue(kind, out var asset) || asset == null)
            {
                var fileName = entry.path.Substring(entry.path.LastIndexOf('/') + 1);
                asset = AssetFiles.Create(Path.GetFileNameWithoutExtension(fileName), Path.GetExtension(fileName), entry.read, type);
                entry.assets[kind] = asset;
            }
            return AssetFiles.FromPrefab(asset, type);
        }

        public bool Contains(string name) =>
            Find(name).Any() || (registered.TryGetValue(this.name, out var assets) && assets.ContainsKey(name));

        public string[] GetAllAssetNames()
        {
            // Names here are the lowercased paths inside the bundle, plus each registered prefab
            // as its lowercased name with ".prefab". Unity returns the lowercased project paths
            // the assets were built from.
            var names = entries.Select(e => e.path.ToLowerInvariant()).ToList();
            if (registered.TryGetValue(name, out var assets))
                names.AddRange(assets.Keys.Select(k => k.ToLowerInvariant() + ".prefab").Where(k => !names.Contains(k)));
            return names.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            if (unloadAllLoadedObjects)
                foreach (var asset in entries.SelectMany(e => e.assets.Values)) if (asset != null) DestroyImmediate(asset);
            DestroyImmediate(this);
        }

        IEnumerable<Entry> Find(string name)
        {
            // A null or empty name finds nothing here, so LoadAsset returns null and Contains
            // returns false, whereas Unity's LoadAsset throws for a null or empty asset name.
            if (string.IsNullOrEmpty(name)) return Enumerable.Empty<Entry>();
            name = name.Replace('\\', '/');
            return entries.Where(e =>
            {
                var fileName = e.path.Substring(e.path.LastIndexOf('/') + 1);
                return Same(e.path, name) || Same(WithoutExtension(e.path), name) || Same(fileName, name) || Same(WithoutExtension(fileName), name);
            });
        }

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        static string WithoutExtension(string path)
        {
            int dot = path.LastIndexOf('.');
            return dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path;
        }

        internal static AssetBundle FromFolder(string folder, string bundleName)
        {
            var bundle = new AssetBundle { name = bundleName };
            foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                var relative = file.Substring(folder.TrimEnd('/', '\\').Length + 1).Replace('\\', '/');
                if (relative.Split('/').Any(part => part.StartsWith("."))) continue;
                var path = file;
                bundle.entries.Add(new Entry { path = relative, read = () => File.ReadAllBytes(path) });
            }
            return Register(bundle);
        }

        internal static AssetBundle FromZip(byte[] zip, string fallbackName, string source)
        {
            var files = ReadZip(zip, out var topFolder);
            if (files == null)
            {
                Debug.LogError("Failed to read data for the AssetBundle '" + source + "'.");
                return null;
            }
            var bundle = new AssetBundle { name = topFolder ?? fallbackName };
            foreach (var file in files)
            {
                var data = file.data;
                bundle.entries.Add(new Entry { path = file.path, read = () => data });
            }
            return Register(bundle);
        }

        static AssetBundle Register(AssetBundle bundle)
        {
            loaded.RemoveAll(b => b == null);
            if (bundle.name.Length > 0 && loaded.Any(b => Same(b.name, bundle.name)))
            {
                Debug.LogError("The AssetBundle '" + bundle.name + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            loaded.Add(bundle);
            return bundle;
        }

        // The files of a zip, with paths relative to its single top-level folder if it has one; null if not a zip.
        internal static List<(string path, byte[] data)> ReadZip(byte[] zip, out string topFolder)
        {
            topFolder = null;
            var files = new List<(string path, byte[] data)>();
            try
            {
                using (var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
                {
                    foreach (var e in archive.Entries)
                    {
                        var path = e.FullName.Replace('\\', '/').TrimStart('/');
                        if (path.EndsWith("/") || path.Length == 0) continue;
                        using (var s = e.Open())
                        {
                            var buffer = new MemoryStream();
                            s.CopyTo(buffer);
                            files.Add((path, buffer.ToArray()));
                        }
                    }
                }
            }
            catch (InvalidDataException) { return null; }
            var tops = files.Select(f => f.path.Contains('/') ? f.path.Substring(0, f.path.IndexOf('/')) : null).Distinct().ToList();
            if (tops.Count == 1 && tops[0] != null)
            {
                var top = tops[0];
                topFolder = top;
                files = files.Select(f => (f.path.Substring(top.Length + 1), f.data)).ToList();
            }
            files = files.Where(f => !f.path.Split('/').Any(part => part.StartsWith("."))).OrderBy(f => f.path, StringComparer.Ordinal).ToList();
            return files;
        }
    }

    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        Func<AssetBundle> load;
        AssetBundle bundle;

        internal AssetBundleCreateRequest(Func<AssetBundle> load)
        {
            this.load = load;
            PlatformLoop.Add(() => { Finish(); return true; });
        }

        // As in Unity, asking for the bundle before the request is done finishes the load at once.
        public AssetBundle assetBundle
        {
            get
            {
                Finish();
                return bundle;
            }
        }

        void Finish()
        {
            if (load == null) return;
            var l = load;
            load = null;
            bundle = l();
            Complete();
        }
    }
}
