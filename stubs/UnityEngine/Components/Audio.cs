// Stand-in for UnityEngine.AudioSource, AudioClip, AudioSettings, AudioType and AudioDataLoadState (Unity engine),
// and the UnityEngine.Audio namespace: no sound. A playing source advances its time by the frame's unscaled delta
// (Unity's audio ignores timeScale) until the clip's length, then stops or wraps if it loops; PlayDelayed waits
// first; PlayOneShot counts as playing for its clip's length; SetScheduledEndTime stops at that dspTime.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    public partial class AudioClip : Object
    {
        public AudioClip() { }

        public int samples { get; internal set; }
        public int frequency { get; internal set; } = 44100;
        public int channels { get; internal set; } = 1;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public AudioDataLoadState loadState { get; internal set; } = AudioDataLoadState.Loaded;

        /// <summary>
        /// The stream argument is ignored, and no sample data is kept; the clip only records its
        /// length, channel count and rate, whereas in Unity the argument chooses whether the clip
        /// streams.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public static class AudioSettings
    {
        /// <summary>
        /// This follows Time.unscaledTime, so it moves only once per frame; Unity's dspTime counts
        /// the samples the audio system has processed and advances on its own clock.
        /// </summary>
        public static double dspTime => Time.unscaledTime;
    }

    public partial class AudioSource : Behaviour
    {
        static readonly List<AudioSource> sounding = new List<AudioSource>();

        static AudioSource()
        {
            EngineHost.FrameUpdate += Tick;
            EngineHost.Resetting += sounding.Clear;
        }

        AudioClip clipValue;
        float volumeValue = 1f;
        // Playback state is not copied by Instantiate.
        [System.NonSerialized] float timeValue, delay;
        [System.NonSerialized] bool playing, paused;
        [System.NonSerialized] int startFrame = -1;
        [System.NonSerialized] double scheduledEnd = double.PositiveInfinity;
        [System.NonSerialized] List<float> oneShots = new List<float>();

        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get => volumeValue; set => volumeValue = Mathf.Clamp01(value); }
        public bool isPlaying => !paused && (playing || oneShots.Count > 0);

        public AudioClip clip
        {
            get => clipValue;
            set
            {
                if (clipValue == value) return;
                playing = paused = false;
                timeValue = delay = 0f;
                clipValue = value;
            }
        }

        public float time
        {
            get => timeValue;
            set => timeValue = Mathf.Clamp(value, 0f, clipValue != null ? clipValue.length : 0f);
        }

        public void Play()
        {
            if (clipValue == null) return;
            if (playing && !paused) timeValue = 0f;
            playing = true;
            paused = false;
            delay = 0f;
            scheduledEnd = double.PositiveInfinity;
            startFrame = Time.frameCount;
            if (!sounding.Contains(this)) sounding.Add(this);
        }

        public void Play(ulong delaySamples)
        {
            Play();
            delay = delaySamples / 44100f;
        }

        public void PlayDelayed(float delaySeconds)
        {
            Play();
            delay = Mathf.Max(0f, delaySeconds);
        }

        public void PlayOneShot(AudioClip oneShot) => PlayOneShot(oneShot, 1f);

        /// <summary>
        /// volumeScale is ignored here, while in Unity it scales the volume of this one clip.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot == null) return;
            oneShots.Add(oneShot.length);
            if (!sounding.Contains(this)) sounding.Add(this);
        }

        public void Stop()
        {
            playing = paused = false;
            timeValue = delay = 0f;
            oneShots.Clear();
            scheduledEnd = double.PositiveInfinity;
        }

        public void Pause() => paused = true;
        public void UnPause() => paused = false;
        public void SetScheduledEndTime(double dspEndTime) => scheduledEnd = dspEndTime;

        void OnEnable()
        {
            if (playOnAwake && clipValue != null) Play();
        }

        void OnDisable() => Stop();

        static void Tick()
        {
            float dt = Time.unscaledDeltaTime;
            foreach (var s in sounding.ToArray())
            {
                if (s == null) { sounding.Remove(s); continue; }
                if (!s.paused) s.Advance(dt);
                if (!s.playing && s.oneShots.Count == 0) sounding.Remove(s);
            }
        }

        void Advance(float dt)
        {
            for (int i = oneShots.Count - 1; i >= 0; i--)
                if ((oneShots[i] -= dt) <= 0f) oneShots.RemoveAt(i);
            if (!playing || startFrame == Time.frameCount) return;
            if (AudioSettings.dspTime >= scheduledEnd) { Stop(); return; }
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
                delay = 0f;
            }
            float length = clipValue != null ? clipValue.length : 0f;
            timeValue += dt * pitch;
            if (timeValue < length) return;
            if (loop && length > 0f) timeValue %= length;
            else { playing = false; timeValue = 0f; }
        }
    }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixerGroup : Object
    {
    }
}
