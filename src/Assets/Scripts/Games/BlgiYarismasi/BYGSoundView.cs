/*
 * Plays a clip given to SetSound through an AudioSource that Start adds. While it plays, the
 * object scales up and its soundImage child fades. Update notices the end of playback once,
 * scaling back and fading out, and sets playEnded. Clear stops the sound and resets every flag.
 */
using DG.Tweening;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.BlgiYarismasi
{
    public class BYGSoundView : MonoBehaviour
    {
        public string soundName;

        public AudioSource sound;
        private AudioClip clip;

        bool playStarted = false;
        public Image soundImg;
        public bool playEnded { get; private set; } = false;

        public float maxScale = 1.1f;
        private void Awake()
        {
            
        }

        // Start is called before the first frame update
        void Start()
        {
            playStarted = false;
            playEnded = false;
            sound = gameObject.AddComponent<AudioSource>();
            soundImg = this.gameObject.Child("soundImage").GetComponent<Image>();
        }

        public void PlaySound()
        {
            sound.clip = clip;
            sound.Play();
            playStarted = true;
            
            FocusAction();
        }

        private void FocusAction()
        {
            gameObject.transform.DOScale(maxScale, 1f);
            soundImg.DOFade(0.6f, 1f);
        }

        public void SetSound(AudioClip audioClip)
        {
            clip = audioClip;
            playEnded = false;
        }

        public void Clear()
        {
            
            // The source is stopped only when it is still playing.
            if (sound != null && sound.isPlaying)
            {
                sound.Stop();
                sound.clip = null;
            }
            
            clip = null;
            playStarted = false;
            playEnded = false;
            
            
            gameObject.transform.DOScale(1, 0.4f);
            soundImg.DOFade(0, 1);
        }

        public bool IsPlaying()
        {
            // Reports false until PlaySound has run.
            if (!playStarted) return false;
            return sound.isPlaying;
        }

        // Update is called once per frame
        void Update()
        {
            // The playEnded guard makes the revert tweens run only once per playback.
            if (playStarted && !sound.isPlaying && !playEnded)
            {
                playEnded = true;
                
                gameObject.transform.DOScale(1, 1);
                soundImg.DOFade(0, 1);
            }
        }

        public bool SoundCompleted()
        {
            // Returns true only after play started with a clip and the source has stopped. This
            // does not wait for Update to set playEnded.
            if (!playStarted || clip == null) return false;
            if (sound.isPlaying) return false;
            return true;
        }
    }
}
