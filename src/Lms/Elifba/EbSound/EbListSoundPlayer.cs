/*
 * Plays named sounds from a playlist on one AudioSource; a name found in the current lesson's
 * soundFragmentList plays only a time slice of its cluster's clip. Update polls
 * AudioSource.isPlaying against playerActive to raise onPlayBegin and onSoundCompleted, and with
 * autoPlay it then queues the next item. Queued items from PlayNextItem start after
 * soundDelayHolder seconds counted down in waitTime, while Play calls start at once. SetPlayList
 * needs the current chapter to be an EbLessonModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.Events.CommonUnityEvents;
using Assets.Scripts.Mdl.Lms.Services;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = System.Random;

namespace Lms.Elifba.EbSound
{
    public class EbListSoundPlayer : MonoBehaviour
    {
        /// <summary>
        /// Queued items start only when waitTime counts down from above zero, so this delay must
        /// stay positive; the default runs out on the next Update.
        /// </summary>
        [SerializeField] public float soundDelayHolder = 0.0001f;
        public StringEvent onSoundCompleted;
        public StringEvent onPlayBegin;
        public bool autoPlay = true;
        public UnityEvent onListSoundCompleted;
        public AudioSource audioSource;

        /// <summary>
        /// Creates any missing events and an AudioSource so other components can attach listeners
        /// and play.
        /// </summary>
        private void Awake()
        {
            if (onSoundCompleted == null)
            {
                onSoundCompleted = new StringEvent();
            }

            if (onListSoundCompleted == null)
            {
                onListSoundCompleted = new UnityEvent();
            }

            if (onPlayBegin == null)
            {
                onPlayBegin = new StringEvent();
            }

            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }

            playerActive = false;
            audioSource.volume = volume;
        }

        /// <summary>
        /// True from the frame Update sees the source start until it sees it stop, or until Pause
        /// or Stop clears it.
        /// </summary>
        protected bool playerActive;
        public float volume = 1;


        public bool isPlayerActive
        {
            get { return playerActive; }
        }

        private void Start()
        {
        }

        public List<string> playList;
        public bool randomize = false;
        private string currSoundName;

        public int currIndex;
        private float waitTime;

        public void Play(string soundName)
        {
            // A name not in the list sets currIndex to -1, so a following PlayNextItem goes to
            // index 0.
            var index = playList.IndexOf(soundName);
            currIndex = index;
            PlayByName(soundName);
        }

        /// <summary>
        /// Maps sound names to fragments of the current lesson; names without an entry play as
        /// whole clips.
        /// </summary>
        private Dictionary<string, EbSoundFragment> fragmentList;
        private EbSoundFragment currentFragment;

        public void SetPlayList(List<string> soundList)
        {
            playList = soundList;
            // Clearing currentFragment makes the next fragment load its clip rather than seek
            // within the old one.
            currentFragment = null;
            var dma = LmsDataService.ins.currChapter as EbLessonModel;
            fragmentList = dma.soundFragmentList;
        }

        EbSoundFragment TryGetFragment(string soundName)
        {
            if (fragmentList == null)
            {
                return null;
            }

            fragmentList.TryGetValue(soundName, out var fragment);
            return fragment;
        }

        public void Pause()
        {
            // Clearing playerActive stops Update from reading the pause as an end; after Resume,
            // Update sees playback again and raises onPlayBegin again.
            playerActive = false;

            if (audioSource != null)
            {
                if (audioSource.isPlaying)
                {
                    audioSource.Pause();
                }
            }
        }

        public void Resume()
        {
            if (audioSource != null && !audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }

        public void Stop()
        {
            playerActive = false;
            if (audioSource != null)
            {
                audioSource.Stop();
                // With the clip cleared, the next fragment loads its clip again, even from the
                // same cluster.
                audioSource.clip = null;
            }
        }

        public void AddAndPlay(string clipName, float delayTime = 0)
        {
            if (playList == null)
            {
                playList = new List<string>();
            }

            AddListItem(clipName);
            // Playback restarts from index 0 after the delay, not at the added clip: adding c to
            // [a, b] plays a.
            BeginPlayOnList();
        }

        private void BeginPlayOnList()
        {
            currIndex = -1;
            PlayNextItem();
        }

        public bool PlayNextItem()
        {
            // A random pick may repeat and never reports the end of the list.
            if (randomize)
            {
                var rgen = new Random();
                currIndex = rgen.Next(playList.Count());
            }
            else
            {
                currIndex = currIndex + 1;
                if (currIndex >= playList.Count)
                {
                    // At the end currIndex stays at Count and nothing is queued.
                    return false;
                }
            }

            currSoundName = playList[currIndex];
            // Update plays currSoundName once waitTime runs out.
            waitTime = soundDelayHolder;
            return true;
        }

        private void AddListItem(string clipName)
        {
            playList.Add(clipName);
        }

        public void Play(int index)
        {
            currIndex = index;
            var soundName = playList[index];
            PlayByName(soundName);
        }

        private void PlayByName(string soundName)
        {
            var clipName = soundName;


            currSoundName = soundName;

            var fragment = TryGetFragment(soundName);

            AudioClip clip = null;
            if (fragment != null)
            {
                clipName = fragment.fileName;
                // If the fragment is in the same cluster and its clip is still loaded, the source
                // seeks to the fragment instead of reloading.
                if (currentFragment != null && currentFragment.parent == fragment.parent && audioSource.clip != null)
                {
                    audioSource.time = fragment.startTime;
                    if (!audioSource.isPlaying)
                    {
                        audioSource.Play();
                    }
                }
                else
                {
                    clip = EbAssetProvider.current.LoadContentAsset<AudioClip>(clipName);
                    audioSource.clip = clip;
                    audioSource.time = fragment.startTime;
                    audioSource.Play();
                }

                currentFragment = fragment;


                // An endTime of 0 means the clip's end; the length is written into the shared
                // fragment, so this runs only once per fragment.
                if (fragment.endTime == 0)
                {
                    fragment.endTime = audioSource.clip.length;
                }

                if (fragment.endTime != 0)
                {
                    // The source stops after endTime minus startTime seconds of DSP time, so 2.0
                    // to 3.5 gives 1.5 s; Update then reads that stop as the end.
                    audioSource.SetScheduledEndTime(AudioSettings.dspTime +
                                                    (fragment.endTime - fragment.startTime));
                }
            }
            else
            {
                currentFragment = null;
                clip = EbAssetProvider.current.LoadContentAsset<AudioClip>(clipName);
                Play(clip);
            }
        }

        public void Play(AudioClip clip)
        {
            audioSource.clip = clip;
            audioSource.Play();
        }

        private void OnPlayBegin()
        {
            onPlayBegin.Invoke(currSoundName);
            Debug.Log(" _____________________________________________________ player begin olayı ");
        }

        private void OnPlayEnd()
        {
            playerActive = false;

            onSoundCompleted.Invoke(currSoundName);

            if (autoPlay && !PlayNextItem())
            {
                onListSoundCompleted.Invoke();
            }
        }

        private void Update()
        {
            // While a queued item waits, begin and end detection is skipped.
            if (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
                if (waitTime <= 0)
                {
                    PlayByName(currSoundName);
                }

                return;
            }
            else
            {
                // This is edge detection: the first playing frame after inactivity is a begin, and
                // the first silent frame while active is an end.
                if (!playerActive && audioSource.isPlaying)
                {
                    playerActive = true;
                    OnPlayBegin();
                }
                else if (playerActive && !audioSource.isPlaying)
                {
                    OnPlayEnd();
                }
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!audioSource)
                {
                    return false;
                }

                return audioSource.isPlaying;
            }
        }

        public void PlayPlayList(List<string> bgList)
        {
            playList = bgList;
            BeginPlayOnList();
        }

        private void OnDestroy()
        {
            fragmentList = null;
            playList = null;
        }
    }
}
