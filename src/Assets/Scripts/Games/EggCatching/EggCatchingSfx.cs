/*
 * Plays egg-game sound effects by name. InitSfx creates its own GmEffectPlayer under this object.
 * Name lookups search the inspector clipList first and fall back to that player's bundles.
 * CreateSingelClipSource builds a separate child AudioSource for one clip and mutes it when the
 * player reports sound effects disabled.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;

namespace Assets.Scripts.Games.EggCatching
{
    public class EggCatchingSfx : MonoBehaviour
    {
        public GmEffectPlayer sfx;

        public List<AudioClip> clipList;

        public void InitSfx(GmEffectPlayer _sfx)
        {
            // The passed-in player is not kept; a new instance parented here is used, so InitSfx
            // must run before any Play.
            sfx = GmEffectPlayer.CreateInstance(this.transform);
            var bundles = sfx.sfxBundles;
            sfx.playOnaShotFlag = true;
        }

        public void Play(AudioClip clip, float volume = 1, bool looping = false)
        {
            sfx.Play(clip, volume, looping);
        }

        public void Stop()
        {
            sfx.Stop();
        }

        public void Play(string effectName, bool looping)
        {
            var audioClip = GetClip(effectName);
            Play(audioClip, 1, looping);
        }

        public void Play(string effectName, float volume = 1)
        {
            var audioClip = GetClip(effectName);
            if (audioClip)
            {
                Play(audioClip, volume);
            }
            else
            {
                // A clip that cannot be found is logged instead of played.
                Debug.LogError($"{effectName} isimli ses sfx bunlelerinde bulunamadı x");
            }
        }

        public AudioClip GetClip(string effectName)
        {
            AudioClip clip = null;
            if (clipList != null)
            {
                // Matching is by exact clip name; if names repeat, the first entry in the list
                // wins.
                clip = clipList.FirstOrDefault(x => x.name == effectName);
            }

            if (clip == null && sfx)
            {
                clip = sfx.GetClip(effectName);
            }

            return clip;

        }

        public AudioSource CreateSingelClipSource(string clipName)
        {
            GameObject clipHolderGo = new GameObject("single_clip_audio_" + clipName, typeof(AudioSource));
            clipHolderGo.transform.SetParent(transform);
            AudioSource src = clipHolderGo.GetComponent<AudioSource>();
            src.clip = GetClip(clipName);

            // Only the volume is zeroed; the source is returned unplayed for the caller to start.
            if (!sfx.isSFXAllowed)
            {
                src.volume = 0;
            }

            return src;
        }
    }
}
