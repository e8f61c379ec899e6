// Stand-in for UnityEngine.Networking's download and upload handlers, UnityWebRequestAssetBundle and
// UnityWebRequestMultimedia (Unity engine): bodies are kept in memory or written to a file; an asset bundle body is a
// zip of a bundle folder, stored in Caching when a hash is given (a cached version is loaded without a download); an
// audio body becomes an AudioClip named after the file.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public partial class DownloadHandler : IDisposable
    {
        public bool isDone { get; internal set; }
        public byte[] data => GetData();
        public string text => GetText();

        protected virtual byte[] GetData() => null;
        protected virtual string GetText()
        {
            var bytes = GetData();
            // Always decoded as UTF-8 here; Unity takes the encoding from the charset in the
            // response's Content-Type header and falls back to UTF-8.
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public virtual void Dispose() { }

        // Transfer steps: Begin, Receive and End may run on the transfer's thread; Complete (which returns an error
        // text if the body cannot be used) and Aborted run on the frame loop.
        internal virtual void Begin(long contentLength) { }
        internal virtual void Receive(byte[] buffer, int count) { }
        internal virtual void End() { }
        internal virtual string Complete(UnityWebRequest request) => null;
        internal virtual void Aborted() { }
    }

    public partial class DownloadHandlerBuffer : DownloadHandler
    {
        readonly MemoryStream body = new MemoryStream();

        protected override byte[] GetData()
        {
            lock (body) return body.ToArray();
        }

        internal override void Receive(byte[] buffer, int count)
        {
            lock (body) body.Write(buffer, 0, count);
        }
    }

    public partial class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        FileStream file;

        public DownloadHandlerFile(string path) { this.path = path; }

        public bool removeFileOnAbort { get; set; }

        protected override byte[] GetData() => throw new NotSupportedException("Raw data access is not supported");
        protected override string GetText() => throw new NotSupportedException("String access is not supported");

        internal override void Begin(long contentLength)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            file = new FileStream(path, FileMode.Create, FileAccess.Write);
        }

        internal override void Receive(byte[] buffer, int count) => file?.Write(buffer, 0, count);

        internal override void End()
        {
            file?.Dispose();
            file = null;
        }

        internal override void Aborted()
        {
            End();
            if (removeFileOnAbort && File.Exists(path)) File.Delete(path);
        }
    }

    public partial class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string bundleName;
        readonly Hash128 hash;
        readonly MemoryStream body = new MemoryStream();

        /// <summary>
        /// The crc argument is ignored by every constructor here; Unity checks a non-zero CRC
        /// against the downloaded bundle and fails the request on a mismatch.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) : this(url, Caching.NameFromUrl(url), default) { }
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) : this(url, Caching.NameFromUrl(url), hash) { }
        public DownloadHandlerAssetBundle(string url, CachedAssetBundle cachedBundle, uint crc) : this(url, cachedBundle.name, cachedBundle.hash) { }

        DownloadHandlerAssetBundle(string url, string name, Hash128 hash)
        {
            bundleName = name;
            this.hash = hash;
        }

        public AssetBundle assetBundle { get; private set; }

        internal bool IsCached => hash.isValid && Caching.IsVersionCached(new CachedAssetBundle(bundleName, hash));

        protected override byte[] GetData() => throw new NotSupportedException("Raw data access is not supported for asset bundles");
        protected override string GetText() => throw new NotSupportedException("String access is not supported for asset bundles");

        internal override void Receive(byte[] buffer, int count) => body.Write(buffer, 0, count);

        internal override string Complete(UnityWebRequest request)
        {
            if (hash.isValid)
            {
                if (!IsCached && !Caching.Store(bundleName, hash, body.ToArray())) return Failed();
                assetBundle = Caching.Load(bundleName, hash);
            }
            else
            {
                assetBundle = AssetBundle.FromZip(body.ToArray(), bundleName, request.url);
            }
            return assetBundle == null ? Failed() : null;
        }

        string Failed() => "Failed to decompress data for the AssetBundle '" + bundleName + "'.";

        public static AssetBundle GetContent(UnityWebRequest www) => ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle;
    }

    public partial class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string clipName;
        readonly MemoryStream body = new MemoryStream();

        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
            // audioType is ignored here and the format is detected from the bytes; Unity decodes
            // the body as the given audio type.
            clipName = Path.GetFileNameWithoutExtension(Caching.NameFromUrl(url ?? ""));
        }

        public AudioClip audioClip { get; private set; }

        protected override byte[] GetData()
        {
            lock (body) return body.ToArray();
        }

        internal override void Receive(byte[] buffer, int count)
        {
            lock (body) body.Write(buffer, 0, count);
        }

        internal override string Complete(UnityWebRequest request)
        {
            audioClip = AudioClipData.Create(clipName, GetData());
            return null;
        }

        public static AudioClip GetContent(UnityWebRequest www) => ((DownloadHandlerAudioClip)www.downloadHandler).audioClip;
    }

    public partial class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public partial class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
            contentType = "application/octet-stream";
        }
    }

    public static partial class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri, uint crc = 0) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);

        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc = 0) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, hash, crc), null);

        public static UnityWebRequest GetAssetBundle(string uri, CachedAssetBundle cachedAssetBundle, uint crc = 0) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, cachedAssetBundle, crc), null);
    }

    public static partial class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
    }
}
