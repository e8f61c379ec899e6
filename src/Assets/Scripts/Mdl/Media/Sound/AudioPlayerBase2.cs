/*
 * Keeps one AudioSource on a GameObject that it creates itself and plays clips through it. Each
 * Play call swaps in the new clip and restarts playback from the beginning.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using Assets.Scripts.Common.CommonComps.MiscComps;
using UniRx;
using App.EvneMex;
using App.Dm;
using Common.Extensions;
using UniRx.Triggers;


namespace Assets.Scripts.Mdl.Media.Sound
{
    public class AudioPlayerBase2
    {
        protected AudioSource audio;
        protected GameObject gameObject;

        public AudioPlayerBase2()
        {
            gameObject = new GameObject("audio_holder");
            audio = gameObject.AddComponent<AudioSource>();
        }

        public void Play(AudioClip clip)
        {
            // Unity's overloaded equality reports a destroyed component as null, so if the holder
            // object was destroyed (for example by a scene unload), a new holder and source are
            // built before playing.
            if (audio == null)
            {
                gameObject = new GameObject("audio_holder");
                audio = gameObject.AddComponent<AudioSource>();
            }
            audio.clip = clip;
            audio.Play();
        }
    }
    
}
