// Stand-in for UMP.UniversalMediaPlayer (Universal Media Player): fakes playback on the frame loop, no decoding.
// Play() opens Path: a missing local file, an http(s) URL that cannot be reached (HEAD, then GET, on a background
// task) or any other scheme raises the error event; otherwise prepared(width, height) then playing. While playing,
// Time (ms) advances by Time.deltaTime * 1000 each frame (time-changed and position-changed events) and end-reached
// fires at Length. Length comes from a file "<path>.length" next to a local file holding milliseconds, else 60000 ms;
// the video size is 1280x720. Events are raised from EngineHost.FrameUpdate while the component is active and enabled.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace UMP
{
    public class UniversalMediaPlayer : MonoBehaviour
    {
        const long DefaultLength = 60000;
        const int DefaultWidth = 1280, DefaultHeight = 720;
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        [SerializeField] string path;
        [SerializeField] float volume = 100f;

        readonly PlayerEventManager events = new PlayerEventManager();
        string openedPath;
        bool opening, playRequested, seeked, hooked;
        Task<string> probe;
        string openError;
        double clock;
        long time;
        float position;
        Event lastEvent;

        public PlayerEventManager EventManager => events;
        public string Path { get => path; set => path = value; }
        public float Volume { get => volume; set => volume = Mathf.Clamp(value, 0f, 100f); }
        public bool IsReady { get; private set; }
        public bool IsPlaying { get; private set; }
        public long Length { get; private set; }
        public int VideoWidth { get; private set; }
        public int VideoHeight { get; private set; }

        public long Time
        {
            get => time;
            set
            {
                if (!IsReady) return;
                time = Math.Max(0, Math.Min(Length, value));
                clock = time;
                position = Length > 0 ? (float)time / Length : 0f;
                seeked = true;
            }
        }

        public float Position
        {
            get => position;
            set
            {
                if (!IsReady) return;
                position = Mathf.Clamp01(value);
                time = (long)(position * Length);
                clock = time;
                seeked = true;
            }
        }

        public void AddEncounteredErrorEvent(Action listener) => events.PlayerEncounteredErrorListener += listener;
        public void RemoveEncounteredErrorEvent(Action listener) => events.PlayerEncounteredErrorListener -= listener;
        public string GetLastEventMsg() => lastEvent?.Message ?? string.Empty;

        public void Play()
        {
            Hook();
            playRequested = true;
            if (opening && openedPath == path) return;
            if (!IsReady || openedPath != path) { Open(); return; }
            if (!IsPlaying) StartPlaying();
        }

        public void Pause()
        {
            playRequested = false;
            if (!IsPlaying) return;
            IsPlaying = false;
            Raise("Paused", null, events.RaisePaused);
        }

        /// <summary>
        /// resetTexture is ignored in this stub. UMP uses it to clear the video texture.
        /// </summary>
        public void Stop(bool resetTexture = true)
        {
            bool wasOpen = IsReady || opening;
            Close();
            if (wasOpen) Raise("Stopped", null, events.RaiseStopped);
        }

        public void Release()
        {
            Close();
            Unhook();
        }

        void OnDestroy() => Release();

        void Close()
        {
            IsPlaying = IsReady = opening = playRequested = seeked = false;
            openedPath = null;
            probe = null;
            clock = time = 0;
            position = 0f;
        }

        void Open()
        {
            Close();
            playRequested = true;
            opening = true;
            openedPath = path;
            openError = null;
            if (string.IsNullOrEmpty(path)) { openError = "Empty media path"; return; }
            var text = path.Trim();
            var file = LocalFile(text);
            if (file != null)
            {
                if (!File.Exists(file)) openError = "Can't open media file: " + file;
                return;
            }
            if (Uri.TryCreate(text, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                probe = Task.Run(() => Probe(uri));
            else
                openError = "Unsupported media location: " + text;
        }

        // The file a path names, or null when the path is a URL of another scheme.
        static string LocalFile(string text)
        {
            if (!text.Contains("://")) return text;
            return Uri.TryCreate(text, UriKind.Absolute, out var uri) && uri.IsFile ? uri.LocalPath : null;
        }

        static async Task<string> Probe(Uri uri)
        {
            try
            {
                using (var head = await http.SendAsync(new HttpRequestMessage(HttpMethod.Head, uri), HttpCompletionOption.ResponseHeadersRead))
                {
                    if (head.IsSuccessStatusCode) return null;
                    if (head.StatusCode != HttpStatusCode.MethodNotAllowed && head.StatusCode != HttpStatusCode.NotImplemented)
                        return "Can't open media URL " + uri + ": HTTP " + (int)head.StatusCode;
                }
                using (var get = await http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead))
                    return get.IsSuccessStatusCode ? null : "Can't open media URL " + uri + ": HTTP " + (int)get.StatusCode;
            }
            catch (Exception e)
            {
                return "Can't open media URL " + uri + ": " + (e.InnerException ?? e).Message;
            }
        }

        static long ReadLength(string mediaPath)
        {
            var file = LocalFile(mediaPath.Trim());
            var lengthFile = file + ".length";
            if (file == null || !File.Exists(lengthFile)) return DefaultLength;
            try
            {
                var text = File.ReadAllText(lengthFile).Trim();
                return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var ms) && ms > 0 ? ms : DefaultLength;
            }
            catch (IOException)
            {
                return DefaultLength;
            }
        }

        void Hook()
        {
            if (hooked) return;
            hooked = true;
            EngineHost.FrameUpdate += OnFrame;
            EngineHost.Resetting += Unhook;
        }

        void Unhook()
        {
            if (!hooked) return;
            hooked = false;
            EngineHost.FrameUpdate -= OnFrame;
            EngineHost.Resetting -= Unhook;
        }

        void OnFrame()
        {
            if (this == null) { Unhook(); return; }
            if (!isActiveAndEnabled) return;
            if (opening)
            {
                if (probe != null && !probe.IsCompleted) return;
                FinishOpen();
                return;
            }
            if (IsPlaying) Advance();
            else if (seeked && IsReady)
            {
                seeked = false;
                RaiseProgress();
            }
        }

        void FinishOpen()
        {
            opening = false;
            var error = openError ?? probe?.Result;
            probe = null;
            if (error != null)
            {
                playRequested = false;
                openedPath = null;
                Raise("EncounteredError", error, events.RaiseEncounteredError);
                return;
            }
            var opened = openedPath;
            Length = ReadLength(opened);
            VideoWidth = DefaultWidth;
            VideoHeight = DefaultHeight;
            IsReady = true;
            Raise("Prepared", VideoWidth + "x" + VideoHeight, () => events.RaisePrepared(VideoWidth, VideoHeight));
            if (playRequested && IsReady && !IsPlaying && openedPath == opened) StartPlaying();
        }

        void StartPlaying()
        {
            if (time >= Length) { clock = time = 0; position = 0f; }
            IsPlaying = true;
            Raise("Playing", null, events.RaisePlaying);
        }

        void Advance()
        {
            seeked = false;
            clock += UnityEngine.Time.deltaTime * 1000.0;
            if (clock >= Length)
            {
                clock = time = Length;
                position = 1f;
                RaiseProgress();
                if (!IsPlaying || time != Length) return;
                IsPlaying = false;
                playRequested = false;
                Raise("EndReached", null, events.RaiseEndReached);
                return;
            }
            time = (long)clock;
            position = Length > 0 ? (float)time / Length : 0f;
            RaiseProgress();
        }

        void RaiseProgress()
        {
            events.RaiseTimeChanged(time);
            events.RaisePositionChanged(position);
        }

        void Raise(string name, string message, Action raise)
        {
            lastEvent = new Event(name, message);
            raise();
        }
    }

    // One raised player event, kept as the player's last event (its message is GetLastEventMsg()).
    public sealed class Event
    {
        public Event(string name, string message) { Name = name; Message = message ?? string.Empty; }
        public string Name { get; }
        public string Message { get; }
    }
}
