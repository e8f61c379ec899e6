// Stand-in for UnityEngine.TextAsset and UnityEngine.Resources (Unity engine): Resources.Load reads
// <dataPath>/Resources/<path>.<ext> (text as TextAsset, images as a blank Texture2D or Sprite of the PNG's size, audio as an
// AudioClip); prefabs come from the host's registry (Resources.RegisterPrefab, the stand-in's own API), otherwise
// the load gives null as Unity does for a missing asset. Loaded assets are kept, so a path loads the same object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        readonly byte[] content;

        public TextAsset() : this("") { }
        public TextAsset(string text) { content = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { content = bytes; }

        public string text
        {
            get
            {
                var s = Encoding.UTF8.GetString(content);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public byte[] bytes => content;
        public override string ToString() => text;
    }

    public static partial class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        static Resources() => EngineHost.Resetting += ClearRegistry;

        public static void RegisterPrefab(string path, GameObject prefab) => prefabs[Normalize(path)] = prefab;

        public static void ClearRegistry()
        {
            prefabs.Clear();
            cache.Clear();
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            if (AssetFiles.WantsPrefab(systemTypeInstance) && prefabs.TryGetValue(path, out var prefab) && prefab != null)
                return AssetFiles.FromPrefab(prefab, systemTypeInstance);
            var dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = AssetFiles.FindFile(dir, Path.GetFileName(path), systemTypeInstance);
            if (file == null) return null;
            var key = file + "|" + AssetFiles.CacheKind(systemTypeInstance);
            if (cache.TryGetValue(key, out var cached) && cached != null) return AssetFiles.FromPrefab(cached, systemTypeInstance);
            var asset = AssetFiles.Create(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), () => File.ReadAllBytes(file), systemTypeInstance);
            if (asset != null) cache[key] = asset;
            return AssetFiles.FromPrefab(asset, systemTypeInstance);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            PlatformLoop.NextFrame(op.Complete);
            return op;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) cache.Remove(key);
        }

        static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');
    }

    // Turns files into assets, for Resources and AssetBundle: text files become TextAssets, images a blank 2x2
    // Texture2D (or a Sprite of it), audio files an AudioClip, .prefab files an empty prefab GameObject.
    internal static class AssetFiles
    {
        public enum Kind { None, Text, Image, Audio, Prefab }

        static readonly string[] textExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly string[] audioExtensions = { ".mp3", ".wav", ".ogg" };

        public static Kind KindOf(string extension)
        {
            extension = extension.ToLowerInvariant();
            if (textExtensions.Contains(extension)) return Kind.Text;
            if (imageExtensions.Contains(extension)) return Kind.Image;
            if (audioExtensions.Contains(extension)) return Kind.Audio;
            if (extension == ".prefab") return Kind.Prefab;
            return Kind.None;
        }

        public static bool WantsPrefab(Type type) => type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);

        public static bool Fits(Kind kind, Type type)
        {
            switch (kind)
            {
                case Kind.Text: return type.IsAssignableFrom(typeof(TextAsset));
                case Kind.Image: return type.IsAssignableFrom(typeof(Texture2D)) || type.IsAssignableFrom(typeof(Sprite));
                case Kind.Audio: return type.IsAssignableFrom(typeof(AudioClip));
                case Kind.Prefab: return WantsPrefab(type);
                default: return false;
            }
        }

        // Sprites and textures from one image are different assets; the rest have one asset per file.
        public static string CacheKind(Type type) => type == typeof(Sprite) ? "sprite" : "asset";

        // The file in dir named name plus a known extension fitting type (case-insensitive), or null.
        public static string FindFile(string dir, string name, Type type)
        {
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)
                            && Fits(KindOf(Path.GetExtension(f)), type))
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
        }

        public static Object Create(string name, string extension, Func<byte[]> read, Type type)
        {
            switch (KindOf(extension))
            {
                case Kind.Text: return new TextAsset(read()) { name = name };
                case Kind.Image:
                    // Blank, of the size a PNG's header gives (else 2x2).
                    var bytes = read();
                    bool png = bytes.Length >= 24 && bytes[12] == 'I' && bytes[13] == 'H' && bytes[14] == 'D' && bytes[15] == 'R';
                    int width = png ? bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19] : 2;
                    int height = png ? bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23] : 2;
                    var texture = new Texture2D(width, height) { name = name };
                    if (type != typeof(Sprite)) return texture;
                    var sprite = Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100f);
                    sprite.name = name;
                    return sprite;
                case Kind.Audio: return AudioClipData.Create(name, read());
                case Kind.Prefab: return EngineHost.NewPrefab(name);
                default: return null;
            }
        }

        // A prefab asked for by one of its component types gives that component.
        public static Object FromPrefab(Object asset, Type type)
        {
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return asset;
        }
    }
}
