/*
 * Plays spoken help hints by key on PC builds, loading the clips from a downloaded help-sound
 * bundle. InitInstance finds or creates the child player, gives it a new bundle downloader, makes
 * it the static instance, starts preparing the bundle and loads the key-to-file table. The static
 * Play forwards to the instance only when both the instance and its table exist. PlaySound cancels
 * any pending delayed hint, then plays at once or schedules a coroutine, so at most one hint is
 * waiting. OnDestroy clears the bundle and all references.
 */
using System.Collections;
using App.EvneMex;
using App.EvneMex.Helpers;
using App.EvneMex.ResDownloader;
using App.Dm;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Sound
{
    public class HelpSoundPlayer : MonoBehaviour
    {
        public AudioSource player;

        /// <summary>
        /// Downloader set by InitInstance; PlaySound refuses to play while it is unset.
        /// </summary>
        private PostBundleDownloader bundleRef;

        public static HelpSoundPlayer instance;

        /// <summary>
        /// The pending delayed play, or null; KillWaiting stops it.
        /// </summary>
        private Coroutine playCoroutine = null;

        private HelpSoundDm dm;

        public static HelpSoundPlayer InitInstance(GameObject parentObj)
        {

            // Returns null off PC or without Alc.ins, so callers must handle null.
            if (!AlcConfig.isPc || !Alc.ins) return null;
            
            
            
            // Each call makes a new downloader, which replaces the one on a reused component.
            PostBundleDownloader dwBundle 
                = PostBundleDownloader.CreateInstance(
                    BundleNames.Lcl("pc_sound_help_map_menu"));

            Transform lPlayerRef 
                = parentObj.transform.Find("pc_help_sound_player");

            HelpSoundPlayer helpSoundRef = null;
            
            // Reuses an existing child of that name, so repeated calls do not add more players.
            if (lPlayerRef)
            {
                helpSoundRef = lPlayerRef.GetComponent<HelpSoundPlayer>();
            }
            else
            {
                helpSoundRef 
                    = parentObj.AddComponentAsChild<HelpSoundPlayer>("pc_help_sound_player");
            }

            helpSoundRef.bundleRef = dwBundle;
            
            HelpSoundPlayer.instance = helpSoundRef;

            dwBundle.PrepareBundle();
            
            // The table can be null when the JSON is missing; then the static Play always returns
            // false.
            HelpSoundDm dm = HelpSoundDm.CreateInstance();
            
            helpSoundRef.dm = dm;
            
            return helpSoundRef;
        }

        void Awake()
        {
            // Adds a new AudioSource on every Awake instead of looking for an existing one.
            player = gameObject.AddComponent<AudioSource>();
        }

        private void Start()
        {
            
        }
        

        public static void KillWaitingAct()
        {
            if (instance)
            {
                instance.KillWaiting();
            }
        }
        
        /// <summary>
        /// True means the hint was played or scheduled; a scheduled hint can still fail later
        /// without telling the caller.
        /// </summary>
        public static bool Play(string key , float fireDelay)
        {

            Debug.Log($"Play({key},{fireDelay})");
            if(instance && instance.dm != null)
                return instance.PlaySound(key , fireDelay);

            Debug.Log("return ediliyor " + ((bool)instance) + "   " + instance?.dm);
            return false;
        }

        public bool PlaySound(string key , float fireDelay)
        {
            // Cancels first, so the newest request wins even when this one then fails.
            KillWaiting();
            
            if (bundleRef)
            {
                if (player)
                {
                    HelpSoundDmEntity entity = dm.GetEntity(key);

                    if (entity == null)
                    {
                        Debug.Log($"{key} key value not exist in list");
                        return false;
                    }
                    // Only an exact 0 plays at once; any other delay goes through the coroutine.
                    if (fireDelay == 0)
                    {
                        return PlayNowAct(entity);
                    }
                    else
                    {

                        playCoroutine = StartCoroutine(PlaySoundDelayedAct(entity , fireDelay));
                        return true;
                    }
                    


                }
                else
                {
                    Debug.Log("player ref boş");
                }
            }
            else
            {
                Debug.Log("bundle ref mevcut degil");
            }

            return false;
        }

        protected void KillWaiting()
        {
            if (playCoroutine != null)
            {
                StopCoroutine(playCoroutine);
                playCoroutine = null;
            }
        }

        private IEnumerator PlaySoundDelayedAct(HelpSoundDmEntity entity , float delay)
        {
            
            yield return new WaitForSeconds(delay);
            
            // Cleared before playing, so a later KillWaiting does not try to stop a coroutine that
            // has finished.
            playCoroutine = null;
            PlayNowAct(entity);
        }

        private bool PlayNowAct(HelpSoundDmEntity entity)
        {
            string fileName = entity.file;
            
            if (string.IsNullOrEmpty(fileName))
            {
                Debug.LogError($"{entity.key} key has not fileName value");
                return false;
            }

            AudioClip ac = bundleRef.LoadAsset<AudioClip>(fileName);

            if (!ac)
            {
                Debug.Log($"{fileName} file not exist in help sound bundle {bundleRef.bundleDm.name}");

                return false;
            }

            // A new hint interrupts the current one instead of playing over it.
            if (player.isPlaying)
            {
                player.Stop();
            }
            player.PlayOneShot(ac);
            return true;
        }
        
        private void OnDestroy()
        {
            
            Debug.Log("HelpSoundPlayer is destroying...........");
            

            if (bundleRef)
            {
                bundleRef.Clear();
            }
            bundleRef = null;
            // With the static instance cleared, Play and KillWaitingAct do nothing until
            // InitInstance runs again.
            instance = null;
            player = null;
            dm = null;
        }


        
        
    }
}
