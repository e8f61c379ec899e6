/*
 * Plays one intro video from the platform stream folder through a UniversalMediaPlayer and reports
 * its end once to a callback the caller passes in. InitPlayer resolves the file path, wires the
 * end-reached and error events and the cover and close buttons, and starts playback. Each of these
 * routes into OnIntroEnded. That method uses hideTween as a once-only latch: the first call starts
 * a fade of the cover group and then invokes and clears the callback, and later calls do nothing.
 * DestroyPlayer removes the player events, stops playback, destroys the object and drops the
 * callback.
 */
using System;
using System.IO;
using App.EvneMex.Helpers;
using App.Dm;
using Assets.Scripts.Common.CommonComps.MiscComps;
using DG.Tweening;
using UMP;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Video
{
    public class AppIntroPlayer : SmObservableTriggerBase
    {
        /// <summary>
        /// Base file name; GetVideoPath adds the language suffix and the extension to it.
        /// </summary>
        public const string VIDEO_FILE_NAME ="alckrkjnr";
        public UniversalMediaPlayer player;
        public Button closeBtn;
        public Button coverBtn;
        private Tweener hideTween;
        private string path;
        public CanvasGroup coverCanvasGroup;
        private Action onComplete;

        private void OnEncounteredError()
        {
            OnIntroEnded();
        }

        private void OnPlayerEndReached()
        {
            OnIntroEnded();
        }

        private void OnIntroEnded()
        {
            if (hideTween ==null)
            {
                // The tween is assigned before the callback runs, so a callback that calls back
                // into this method finds hideTween already set and returns.
                hideTween = coverCanvasGroup.DOFade(0.87f, 0.45f).OnComplete(()=>{});
                if (onComplete != null)
                {
                    onComplete();
                    // Cleared after the call so the callback runs at most once, even if
                    // DestroyPlayer later resets hideTween to null.
                    onComplete = null;
                }
           } 
       }

       public void DestroyPlayer()
       {
		// Unity's bool conversion treats a destroyed player as false, so a second call after
		// teardown skips everything.
		if(player)
		{			
			player.EventManager.RemoveAllEvents();
           		player.Stop();
           		// Destroy takes effect at the end of the frame, so the statements after it still
           		// run in this call.
           		Destroy(this.gameObject);
           		onComplete = null;
            	// Only a tween that is still alive and playing is killed and cleared; a finished
            	// tween is left in hideTween.
            	if(hideTween!=null && hideTween.IsActive() && hideTween.IsPlaying())
            	{ 
                		hideTween.Kill();
                		hideTween = null;
            	}
		}
        	
        }

        public static bool HasVideoFile()
        {
            var hasFile =File.Exists(GetVideoPath());
            Debug.Log("hasFile :  : "+ hasFile);
            return hasFile;
        }

		private static string GetVideoPath()
		{
			string fileName = VIDEO_FILE_NAME;
            
        	// When LangDm.IsUz is true the name gets "_uz" before ".mp4"; otherwise it is the base
        	// name plus ".mp4".
        	if (LangDm.IsUz) {
				fileName +="_uz";
			}

			fileName +=".mp4";
			string path = PerResIO.GetPlatformRelatedStreamPath(fileName);	

            Debug.Log("intro path : "+path);
			return path;
		}

        public void InitPlayer(Action onComplete)
        {
            gameObject.SetActive(true);
            this.onComplete = onComplete;
            path = GetVideoPath();
            // With no file the method returns after activating the object and storing the
            // callback, so no events or buttons are wired and nothing here invokes onComplete.
            if (!File.Exists(path))
            {
                return;
            }
            player.EventManager.PlayerEndReachedListener += OnPlayerEndReached;
            player.EventManager.PlayerEncounteredErrorListener += OnEncounteredError;
            player.Path = path;
            player.Play();

            // Tapping the cover pauses playback rather than stopping it, then ends the intro.
            coverBtn.onClick.AddListener(() =>
            {
                player.Pause();
                OnIntroEnded();
            });

            if (closeBtn != null)
            {
                closeBtn.onClick.AddListener(()=>OnIntroEnded());
            }
        }

        protected override void RaiseOnStart() 
        { 
        }

        protected override void RaiseOnAwake()
        {
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
        }
    }
}
