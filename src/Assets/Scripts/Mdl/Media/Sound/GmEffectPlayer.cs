/*
 * Plays sound effects that it finds by name in asset bundles tagged "sfx". One player is the
 * static singleton `ins`, built through CreateSingletionInstance. Extra players made by
 * CreateInstance take the singleton's bundle list, or fetch it from the current scene when there
 * is no singleton, and they play by assigning the clip instead of using a one-shot. The cookie's
 * sfx setting is read on every play, and when it is off the sound still starts, only at volume 0.
 * Awake makes sure an AudioSource exists, and Play returns quietly when there is none.
 */
using System.Collections.Generic;
using App.EvneMex;
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Sound
{
    public class GmEffectPlayer :
        MonoBehaviour,
        Assets.Scripts.App.Comp.SceneComp.IViewNode
    {
        /// <summary>
        /// Set by the string Play and PlayRandom overloads before the lookup, so it holds the name
        /// even when no clip is found.
        /// </summary>
        public string currEffectName;
        /// <summary>
        /// Assigned by InitAsSingletion and cleared in OnDestroy only while it still points to this
        /// player.
        /// </summary>
        public static GmEffectPlayer ins;
        protected AudioSource _audio;
        public List<BundleResDm> sfxBundles;
        /// <summary>
        /// When true, Play uses PlayOneShot, so effects can overlap. When false (InitAsInstance
        /// sets it), the clip is assigned to the source and started, so a new sound replaces the
        /// last one and the looping flag applies.
        /// </summary>
        public bool playOnaShotFlag = true;

        private void Awake()
        {
            // Reuses an AudioSource already on the object and adds one only if none exists, so
            // _audio is ready before any Play.
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();

                if (_audio == null)
                    _audio = gameObject.AddComponent<AudioSource>();
            }
        }

        
        public void InitAsInstance()
        {
            
            // Runs only while sfxBundles is null, so an instance that already has a list keeps it.
            if (this.sfxBundles==null)
            {
                
                
                // Borrows the singleton's list and rebuilds EffectNamesGroups from it; with no
                // singleton the list comes straight from the current scene.
                if (ins != null)
                {
                    this.sfxBundles = ins.sfxBundles;
                    EffectNamesGroups.Init(this.sfxBundles);
                }
                else
                    this.sfxBundles = SceneMediator.ins.currentSceneDm.GetBundlesByTag("sfx");
                
                // Instances switch to assign-and-play mode, so their sounds do not stack.
                playOnaShotFlag = false;
            }
        }
            
        public static GmEffectPlayer CreateInstance(Transform parent)
        {
            GameObject go = new GameObject("effect_player_instance");

            go.transform.SetParent(parent);
            
            GmEffectPlayer com = go.AddComponent<GmEffectPlayer>();

            com.InitAsInstance();

            return com;
        }

        /// <summary>
        /// Same as CreateInstance, except that the new player becomes the static singleton.
        /// </summary>
        public static GmEffectPlayer CreateSingletionInstance(Transform parent)
        {
            GameObject go = new GameObject("effect_player_instance");

            go.transform.SetParent(parent);
            
            GmEffectPlayer com = go.AddComponent<GmEffectPlayer>();

            com.InitAsSingletion();

            return com;
            
            
        }
        
        public void InitAsSingletion()
        {
            
            // Always reloads the bundles from the current scene and re-inits the name groups
            // before it takes over `ins` from any earlier player.
            sfxBundles = SceneMediator.ins.currentSceneDm.GetBundlesByTag("sfx");
            
            EffectNamesGroups.Init(sfxBundles);
            
            if (GmEffectPlayer.ins != null)
            {
                GmEffectPlayer.ins.Destroy();
            }

            GmEffectPlayer.ins = this;
            
            
        }


        /// <summary>
        /// Ignores playOnaShotFlag and always assigns the clip, with volume 1 or 0 from the sfx
        /// setting; the clip is null when no bundle has the name.
        /// </summary>
        internal void PlayDelayed(string soundName , float time)
        {

            AudioClip clip = GetClip(soundName);
            
            if (!isSFXAllowed)
            {
                this._audio.volume = 0;
            }
            else
            {
                this._audio.volume = 1;
            }
            
            this._audio.clip = clip;
            
            this._audio.PlayDelayed(time);
        }


        private void Start()
        {
            
        }

        public bool IsPlaying()
        {
            if (_audio == null)
                return false;

            return _audio.isPlaying;
        }

        /// <summary>
        /// Read from the app cookie on every call, so a changed setting affects the next sound
        /// without a re-init.
        /// </summary>
        public bool isSFXAllowed
        {
            get
            {
                return global::App.Dm.CookieHelper.appCookie.gameSfxOn;
            }
        }
        
        public void Play(AudioClip clip ,float volume = 1f , bool looping = false)
        {
            
            if (!_audio)
                return;
            
            _audio.loop = looping;
            
            // Muting sets the volume to 0 instead of skipping playback, so the sound still runs
            // silently.
            if (playOnaShotFlag)
            {
                float _volume = volume;
                if (!isSFXAllowed)
                {
                    _volume = 0;
                }
                _audio.PlayOneShot(clip, _volume);
            }
            else
            {
                _audio.clip = clip;
                
                if (isSFXAllowed)
                {
                    _audio.volume = volume;
                }
                else
                {
                    _audio.volume = 0;
                }
                
                _audio.Play();
            }
            
        }
        
        public void Stop()
        {
            if (_audio && _audio.isPlaying)
            {
                _audio.Stop();
            }
        }

        /// <summary>
        /// Converts the enum to its name and plays it at volume 1.
        /// </summary>
        public void Play(EffectNames effectName)
        {
            Play(effectName.ToString(), 1);
        }
        
        /// <summary>
        /// Unlike the float overload, this one passes the clip on without a null check or warning.
        /// </summary>
        public void Play(string effectName , bool looping)
        {
            AudioClip clip = GetClip(effectName);

            currEffectName = effectName;
            
            Play(clip , 1, looping);
            
        }
        
        public void Play(string effectName , float volume = 1)
        {

            currEffectName = effectName;
            
            AudioClip clip = GetClip(effectName);
            
            // A missing clip only logs a warning; nothing is played.
            if (clip)
            {
                Play(clip , volume);
            }
            else
            {
                Debug.LogWarning(effectName + " isimli ses sfx bunlelerinde bulunamadı");
            }
        }

        /// <summary>
        /// Searches the bundles in list order and loads from the first one whose HasFile matches,
        /// so a later duplicate name is never reached; returns null when no bundle has it.
        /// </summary>
        public AudioClip GetClip(string effectName)
        {
            foreach (BundleResDm bundleRef in sfxBundles)
            {
                if (bundleRef.HasFile(effectName))
                {
                    return bundleRef.LoadAsset<AudioClip>(effectName);
                }
            }
            
            return null;
        }


        public void PlayRandom(EffectNames effectName, float volume = 1)
        {
            PlayRandom(effectName.ToString() , volume);
        }
        
        
        /// <summary>
        /// Picks one of the variants grouped under effectName by EffectNamesGroups and loads it
        /// through ResManager instead of this player's list, so EffectNamesGroups.Init must have
        /// run for these names.
        /// </summary>
        public void PlayRandom(string effectName , float volume = 1)
        {
            
            currEffectName = effectName;
            
            BundleFileNamePair pair = EffectNamesGroups.PickRandomPair(effectName);

            if (pair.name == null)
            {
                //bu pek olası degil fakat kontrol ediyoruz en azından.
                Debug.LogError(effectName + " ismine maplanmıs obje bulunamadı ");
                
            }
                
            AudioClip clip = ResManager.ins.LoadAsset<AudioClip>(pair);
            

            Play(clip , volume);
            
            
        }

        public void Destroy()
        {
        }

        private void OnDestroy()
        {
            
            // Only the singleton clears `ins`, so destroying an extra instance leaves the
            // singleton in place.
            if (ins == this)
                ins = null;

            sfxBundles = null;

        }


        public AudioSource GetAudio()
        {
            return _audio;
        }
    }
}
