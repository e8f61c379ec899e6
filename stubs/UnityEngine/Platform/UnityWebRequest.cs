// Stand-in for UnityEngine.Networking.UnityWebRequest and UnityWebRequestAsyncOperation (Unity engine): real HTTP
// through HttpClient on a background task, and real file reads for file:// URLs and plain paths. Results are applied
// on the frame loop (EngineHost.FrameUpdate): a request completes at the first FrameUpdate after it is sent, so runs
// repeat whatever the network's speed; for that the frame loop waits there for an HTTP transfer, at most
// UnityWebRequest.frameWaitSeconds (the stand-in's own setting; 0 = never wait), and a transfer still running then
// completes at the first FrameUpdate after it ends. Connection failures, timeouts and aborts set isNetworkError and
// error; a status of 400 or more sets isHttpError.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public partial class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbCREATE = "CREATE";
        public const string kHttpVerbDELETE = "DELETE";

        public static float frameWaitSeconds = 30f;

        static HttpClient client = NewClient();

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders;
        UnityWebRequestAsyncOperation operation;
        CancellationTokenSource cancel;
        Task transfer;
        long received, expected = -1;
        volatile bool aborted;
        bool timedOut, disposed;
        string pendingError, networkError;
        long pendingCode;

        public UnityWebRequest() : this(null, kHttpVerbGET) { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public bool useHttpContinue { get; set; } = true;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        /// <summary>
        /// In this stub downloadedBytes, and so downloadProgress, change only when the frame loop
        /// copies the transfer's count, in the SendWebRequest loop callback or in Finish, while
        /// Unity reports bytes as they arrive; a local file read goes from 0 straight to its full
        /// size when the request finishes.
        /// </summary>
        public ulong downloadedBytes { get; private set; }
        public float downloadProgress => isDone ? 1f : expected > 0 ? Math.Min(1f, (float)downloadedBytes / expected) : 0f;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formData != null)
            {
                request.uploadHandler = new UploadHandlerRaw(formData.data) { contentType = formData.headers["Content-Type"] };
            }
            return request;
        }

        // As in Unity, the string is URL-encoded and sent as a form body.
        public static UnityWebRequest Post(string uri, string postData)
        {
            var body = System.Text.Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? ""));
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
                new UploadHandlerRaw(body) { contentType = "application/x-www-form-urlencoded" });
        }

        /// <summary>
        /// In this stub, unlike Unity's single shared cookie cache, this swaps in a new HttpClient
        /// and cookie container. Requests already sent keep the client captured in SendWebRequest,
        /// so cookies set by their responses land in the discarded container and never reach later
        /// requests.
        /// </summary>
        public static void ClearCookieCache() => client = NewClient();

        public static void ClearCookieCache(Uri uri)
        {
            if (handlerCookies == null) return;
            foreach (Cookie cookie in handlerCookies.GetCookies(uri)) cookie.Expired = true;
        }

        static CookieContainer handlerCookies;

        static HttpClient NewClient()
        {
            handlerCookies = new CookieContainer();
            var handler = new HttpClientHandler { CookieContainer = handlerCookies, UseCookies = true, AllowAutoRedirect = true };
            return new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        }

        public void SetRequestHeader(string name, string value)
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be altered");
            requestHeaders[name] = value;
        }

        public string GetResponseHeader(string name) =>
            responseHeaders != null && responseHeaders.TryGetValue(name, out var value) ? value : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; the same request cannot be sent again");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            if (downloadHandler is DownloadHandlerAssetBundle bundleHandler && bundleHandler.IsCached)
            {
                PlatformLoop.NextFrame(() => { pendingCode = 200; Finish(); });
                return operation;
            }
            var localPath = LocalPath(url);
            if (localPath != null)
            {
                PlatformLoop.NextFrame(() => { ReadFile(localPath); Finish(); });
                return operation;
            }
            cancel = new CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            var httpClient = client;
            transfer = Task.Run(() => Transfer(httpClient));
            bool waited = false;
            PlatformLoop.Add(() =>
            {
                if (!waited && frameWaitSeconds > 0) ((IAsyncResult)transfer).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(frameWaitSeconds));
                waited = true;
                downloadedBytes = (ulong)Interlocked.Read(ref received);
                if (!transfer.IsCompleted) return false;
                Finish();
                return true;
            });
            return operation;
        }

        public void Abort()
        {
            if (operation == null || isDone || aborted) return;
            aborted = true;
            cancel?.Cancel();
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            if (operation != null && !isDone) Abort();
            else DisposeHandlers();
        }

        void DisposeHandlers()
        {
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }

        // file:// URLs and plain paths are read from disk; other schemes go over HTTP.
        static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) return "";
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                var raw = url.Substring(7);
                if (!File.Exists(raw) && Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsFile) return uri.LocalPath;
                return raw;
            }
            if (url.StartsWith("http:", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https:", StringComparison.OrdinalIgnoreCase)) return null;
            return url;
        }

        void ReadFile(string path)
        {
            if (aborted) return;
            if ((method != kHttpVerbGET && method != kHttpVerbHEAD && method != null) || !File.Exists(path))
            {
                networkError = "Cannot connect to destination host";
                return;
            }
            var bytes = File.ReadAllBytes(path);
            expected = bytes.Length;
            downloadHandler?.Begin(bytes.Length);
            if (method != kHttpVerbHEAD) downloadHandler?.Receive(bytes, bytes.Length);
            downloadHandler?.End();
            received = bytes.Length;
            pendingCode = 200;
        }

        async Task Transfer(HttpClient httpClient)
        {
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url))
                {
                    if (uploadHandler?.data != null)
                    {
                        message.Content = new ByteArrayContent(uploadHandler.data);
                        if (!string.IsNullOrEmpty(uploadHandler.contentType))
                            message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                    foreach (var header in requestHeaders)
                    {
                        if (message.Headers.TryAddWithoutValidation(header.Key, header.Value)) continue;
                        if (message.Content == null) message.Content = new ByteArrayContent(new byte[0]);
                        message.Content.Headers.Remove(header.Key);
                        message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    message.Headers.ExpectContinue = useHttpContinue && message.Content != null;
                    using (var response = await httpClient.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                    {
                        pendingCode = (long)response.StatusCode;
                        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var h in response.Headers.Concat(response.Content.Headers)) headers[h.Key] = string.Join(", ", h.Value);
                        responseHeaders = headers;
                        expected = response.Content.Headers.ContentLength ?? -1;
                        if (pendingCode >= 400) pendingError = "HTTP/" + response.Version + " " + pendingCode + " " + response.ReasonPhrase;
                        downloadHandler?.Begin(expected);
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        {
                            var buffer = new byte[81920];
                            int n;
                            while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                            {
                                downloadHandler?.Receive(buffer, n);
                                Interlocked.Add(ref received, n);
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                if (!aborted) timedOut = true;
            }
            catch (Exception e)
            {
                networkError = NetworkErrorText(e);
            }
            finally
            {
                try { downloadHandler?.End(); }
                catch (Exception e) { networkError = networkError ?? e.Message; }
            }
        }

        static string NetworkErrorText(Exception e)
        {
            for (var inner = e; inner != null; inner = inner.InnerException)
                if (inner is SocketException se && se.SocketErrorCode == SocketError.HostNotFound) return "Cannot resolve destination host";
            if (e is HttpRequestException || e is IOException || e is SocketException) return "Cannot connect to destination host";
            return e.Message;
        }

        void Finish()
        {
            downloadedBytes = (ulong)Interlocked.Read(ref received);
            responseCode = pendingCode;
            if (aborted)
            {
                isNetworkError = true;
                error = "Request aborted";
                downloadHandler?.Aborted();
            }
            else if (timedOut)
            {
                isNetworkError = true;
                error = "Request timeout";
            }
            else if (networkError != null)
            {
                isNetworkError = true;
                error = networkError;
            }
            else
            {
                error = pendingError;
                if (error == null && downloadHandler != null)
                {
                    var failure = downloadHandler.Complete(this);
                    if (failure != null) error = failure;
                }
            }
            if (downloadHandler != null) downloadHandler.isDone = true;
            isDone = true;
            if (disposed) DisposeHandlers();
            operation.Complete();
        }
    }
}
