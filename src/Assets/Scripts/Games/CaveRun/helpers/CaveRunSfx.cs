/*
 * Plays the game's sound effects through a GmEffectPlayer that it creates under its own transform.
 * InitSwf must run first: it maps fixed effect names to the inspector clips. GetClip looks names
 * up there before falling back to the player's own lookup. CreateSingelClipSource gives a caller
 * its own AudioSource.
 */
using System.Collections.Generic;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;
namespace Assets.Scripts.Games.CaveRun.helpers
{
    public class CaveRunSfx : MonoBehaviour
    {
        public AudioClip hit;
        public AudioClip levelUp;
        public AudioClip ouch;
        public AudioClip quake;
        public AudioClip slip;
        public AudioClip step;
        public AudioClip stepWet;
        public AudioClip coin;
        public AudioClip fall;
        public AudioClip jump;
        public AudioClip crash;
     

        public GmEffectPlayer sfx;
        private Dictionary<string,AudioClip> clipDic;

        public void InitSwf(GmEffectPlayer _sfx)
        {
			sfx = GmEffectPlayer.CreateInstance( transform );
            clipDic = new Dictionary<string, AudioClip>();
            clipDic.Add("hit", hit);
            clipDic.Add("levelUp", levelUp);
            clipDic.Add("ouch", ouch);
            clipDic.Add("quake", quake);
            clipDic.Add("slip", slip);
            clipDic.Add("step", step);
            clipDic.Add("stepWet", stepWet);
            clipDic.Add("coin", coin);
            clipDic.Add("jump", jump);
            clipDic.Add("fall", fall);
            clipDic.Add("crash", crash);
            var test = sfx.sfxBundles;
            sfx.playOnaShotFlag = true;

        }

        public void Play(AudioClip clip, float volume = 1f, bool looping = false)
        {
            sfx.Play(clip, volume, looping);
        }

        public void Stop()
        {
            sfx.Stop();
        }

        public void Play(string effectName , bool looping)
        {
            var clip = GetClip(effectName);
            this.Play(clip,1f,looping) ;
        }


		/// <summary>
		/// Logs an error instead of playing when the name resolves to no clip.
		/// </summary>
		public void Play( string effectName , float volume = 1f)
		{
            var clip = GetClip(effectName);
            if (clip)
            {
                this.Play(clip, volume, false) ;
                return;
            }
            Debug.LogError(effectName + " isimli ses sfx bunlelerinde bulunamadı x");
			
		}

        /// <summary>
        /// Inspector clips win over player clips with the same name; a mapped name whose clip is
        /// unassigned returns that empty value without falling back.
        /// </summary>
        public AudioClip GetClip(string effectName)
        {
            AudioClip clip = null;
            if (!clipDic.TryGetValue(effectName , out clip))
            {
                clip= sfx.GetClip(effectName);
            }

            return clip;
        }

        /// <summary>
        /// Each call adds a new child GameObject whose AudioSource holds the clip but does not play
        /// it; the running and jumping states keep and reuse the returned source.
        /// </summary>
        public AudioSource CreateSingelClipSource(string clipName)
        {
            var curgo = new GameObject("single_clip_audio_"+clipName , typeof(AudioSource));
            curgo.transform.SetParent(this.transform);
            var audio = curgo.GetComponent<AudioSource>();
            audio.clip = this.GetClip(clipName);
            return audio;
        }

        
    }
}
