// Stand-in for UnityEngine.Video.VideoPlayer, VideoClip, VideoSource and VideoRenderMode (Unity engine): nothing is
// decoded. Prepare completes on the next frame (a blank 320x180 texture, prepareCompleted); a playing video advances its time
// by the unscaled frame time and raises loopPointReached at its length, then wraps if looping or stops. The length
// is the clip's, or for a URL the stand-in's own setting VideoPlayer.DefaultUrlLength (seconds, default 10).
// Setting url selects the URL source and setting clip the clip source; a VideoClip can be made and its length set.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

    public partial class VideoClip : Object
    {
        public VideoClip() { }
        public double length { get; set; }
    }

    public partial class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public static double DefaultUrlLength = 10.0;

        static readonly List<VideoPlayer> busy = new List<VideoPlayer>();

        static VideoPlayer()
        {
            EngineHost.FrameUpdate += Tick;
            EngineHost.Resetting += busy.Clear;
        }

        string urlValue = "";
        VideoClip clipValue;
        [System.NonSerialized] bool preparing, playing, paused;
        [System.NonSerialized] int prepareFrame;
        [System.NonSerialized] double timeValue;

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;

        public VideoSource source { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public Camera targetCamera { get; set; }
        public bool isLooping { get; set; }
        public bool isPrepared { get; private set; }
        public Texture texture { get; private set; }
        public bool isPlaying => playing && !paused && isPrepared;
        public double length => source == VideoSource.VideoClip ? (clipValue != null ? clipValue.length : 0.0) : DefaultUrlLength;

        public string url
        {
            get => urlValue;
            set { urlValue = value ?? ""; source = VideoSource.Url; Unprepare(); }
        }

        public VideoClip clip
        {
            get => clipValue;
            set { clipValue = value; source = VideoSource.VideoClip; Unprepare(); }
        }

        public double time
        {
            get => timeValue;
            set => timeValue = System.Math.Max(0.0, System.Math.Min(value, length));
        }

        bool HasContent => source == VideoSource.VideoClip ? clipValue != null : urlValue.Length > 0;

        public void Prepare()
        {
            if (isPrepared || preparing || !HasContent) return;
            preparing = true;
            prepareFrame = Time.frameCount;
            if (!busy.Contains(this)) busy.Add(this);
        }

        public void Play()
        {
            if (!HasContent) return;
            playing = true;
            paused = false;
            Prepare();
            if (!busy.Contains(this)) busy.Add(this);
        }

        public void Pause()
        {
            if (!playing) return;
            paused = true;
        }

        public void Stop()
        {
            playing = paused = false;
            timeValue = 0.0;
            Unprepare();
        }

        void Unprepare()
        {
            isPrepared = preparing = false;
            texture = null;
        }

        void OnDisable() => Stop();

        static void Tick()
        {
            foreach (var v in busy.ToArray())
            {
                if (v == null) { busy.Remove(v); continue; }
                v.Advance(Time.unscaledDeltaTime);
                if (!v.preparing && !v.playing) busy.Remove(v);
            }
        }

        void Advance(float dt)
        {
            if (preparing)
            {
                if (Time.frameCount <= prepareFrame) return;
                preparing = false;
                isPrepared = true;
                texture = new Texture2D(320, 180);
                prepareCompleted?.Invoke(this);
                return;
            }
            if (!isPlaying) return;
            timeValue += dt;
            if (timeValue < length) return;
            loopPointReached?.Invoke(this);
            if (isLooping && length > 0.0) timeValue %= length;
            else { timeValue = length; playing = false; }
        }
    }
}
