// Stand-in for UnityEngine.WWW and UnityEngine.WWWForm (Unity engine): the legacy request is a yieldable wrapper
// over UnityWebRequest (same HTTP and file machinery, completing on the frame loop); a form posts its fields as
// application/x-www-form-urlencoded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public partial class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));

        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }

    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        AssetBundle bundle;
        bool bundleRead;

        public WWW(string url) : this(UnityWebRequest.Get(url)) { }
        public WWW(string url, WWWForm form) : this(UnityWebRequest.Post(url, form)) { }

        WWW(UnityWebRequest request)
        {
            this.request = request;
            request.SendWebRequest();
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) => LoadFromCacheOrDownload(url, version, 0);
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) =>
            LoadFromCacheOrDownload(url, new Hash128(0, (ulong)(uint)version), crc);
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc = 0) =>
            new WWW(UnityWebRequestAssetBundle.GetAssetBundle(url, hash, crc));

        public string url => request.url;
        public bool isDone => request.isDone;
        public override bool keepWaiting => !request.isDone;
        public float progress => request.downloadProgress;
        public int bytesDownloaded => (int)request.downloadedBytes;
        public string error => request.isDone ? request.error : null;
        public string text => request.isDone ? request.downloadHandler.text : "";
        public byte[] bytes => request.isDone ? request.downloadHandler.data : new byte[0];

        public AssetBundle assetBundle
        {
            get
            {
                if (!request.isDone) return null;
                if (request.downloadHandler is DownloadHandlerAssetBundle handler) return handler.assetBundle;
                if (!bundleRead && error == null) bundle = AssetBundle.FromZip(bytes, Caching.NameFromUrl(url), url);
                bundleRead = true;
                return bundle;
            }
        }

        public void Dispose() => request.Dispose();
    }
}
