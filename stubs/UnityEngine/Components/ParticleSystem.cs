// Stand-in for UnityEngine.ParticleSystem (Unity engine): no particles are simulated; it holds its settings
// (main module) and play state. A system that does not loop stops by itself once its duration has passed.
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        float durationValue = 5f, startSizeMultiplierValue = 1f;
        bool loopValue = true;
        [System.NonSerialized] bool playing, paused;
        [System.NonSerialized] float playStart;

        public MainModule main => new MainModule(this);

        /// <summary>
        /// Here isPlaying turns false as soon as a non-looping system's duration has passed. Unity
        /// keeps it true until the last live particle dies.
        /// </summary>
        public bool isPlaying => playing && !paused && (loopValue || Time.time - playStart < durationValue);
        public bool isStopped => !isPlaying && !paused;

        public void Play(bool withChildren = true)
        {
            if (!playing || !isPlaying) playStart = Time.time;
            playing = true;
            paused = false;
            if (withChildren) foreach (var c in Children()) c.Play(false);
        }

        public void Stop(bool withChildren = true)
        {
            playing = paused = false;
            if (withChildren) foreach (var c in Children()) c.Stop(false);
        }

        public void Pause(bool withChildren = true)
        {
            if (playing) paused = true;
            if (withChildren) foreach (var c in Children()) c.Pause(false);
        }

        ParticleSystem[] Children()
        {
            var all = GetComponentsInChildren<ParticleSystem>(true);
            return System.Array.FindAll(all, p => p != this);
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get => system.durationValue; set => system.durationValue = value; }
            public bool loop { get => system.loopValue; set => system.loopValue = value; }
            public float startSizeMultiplier { get => system.startSizeMultiplierValue; set => system.startSizeMultiplierValue = value; }
        }
    }
}
