/*
 * Shows the intro content of the LMS tree through a UniversalMediaPlayer, or a download panel when
 * no local path is available, and hands control back through onComplete. SetSceneDm builds the
 * setup as a deferred action that runs once: immediately if Start has already run, otherwise from
 * Start, so the two may be called in either order. The setup takes the first intro content node,
 * gets its MIMETO video model and path, and then either plays directly, downloads first, or shows
 * the download view. End of playback, player errors, download errors and user clicks made outside
 * an active download all lead to OnIntroEnded. That method fades the cover, then invokes
 * onComplete and destroys both this object and the player's object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.EvneMex;
using App.EvneMex.Helpers;
using App.Dm;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Assets.Scripts.Mdl.Lms.Services;
using DG.Tweening;
using Lms.Dm;
using UMP;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Video
{
    public class IntroVideoPlayer : MonoBehaviour
    {
        public delegate void onCompleteDel();
        public UniversalMediaPlayer player;
        private SceneResDm sceneDm;
        private long _mediaLength = -1;
        private VideoDm.MIMETOVideoModel mimetoDm;
        /// <summary>
        /// When set, the next slider change is swallowed once and the flag is then cleared.
        /// </summary>
        private bool blockProgressChange;
        public Button closeBtn;
        public Button coverBtn;
        private Tweener hideTween;
        public VideoDownloadPanelMed videoDownMed;
        private Action onStartAction;
        /// <summary>
        /// Set by Start; tells SetSceneDm whether it must run the setup itself.
        /// </summary>
        private bool _isStartCalled = false;
        public Action onComplete;
        
        public void SetSceneDm(SceneResDm sceneDm)
        {
            this.sceneDm = sceneDm;
            onStartAction = () =>
            {
                LmsDataService lmsDS = LmsDataService.ins;
                // Takes the first intro content node; if that entry is null, the branch below
                // initialises the LMS data and reads it again.
                LmsContentNode vc =lmsDS.treeDm.introModel.contentList.First();
               
                if (vc == null)
                {
                    lmsDS.InitLmsDm("masallar");
                    vc = lmsDS.treeDm.introModel.contentList.First();
                }

                // The as-cast gives null when the model is not a MIMETOVideoModel.
                mimetoDm = vc.GetMimetoVideModel() as VideoDm.MIMETOVideoModel;
                var path =mimetoDm.GetAvailblePath();
                // The download panel is activated in every case; the branches below decide whether
                // it is shown or hidden.
                videoDownMed.gameObject.SetActive(true);
                if (!string.IsNullOrEmpty(path))
                {
                    // Player event listeners are attached only when a path exists.
                    AddListeners();
                    Action successAction = () =>
                    {
                        videoDownMed.HideView();
                        // The path is read again once the download succeeds, rather than reusing
                        // the value read before it.
                        path = mimetoDm.GetAvailblePath();
                        player.Path = path;
                        player.Play();
                    };

                    if (mimetoDm.forceDownload)
                    {
                        // A download failure goes to OnDownError, which ends the intro.
                        videoDownMed.DownloadSceneContent(successAction,OnDownError);
                    }
                    else
                    {
                        // Surrounding whitespace is trimmed only on this direct-play branch.
                        path = path.Trim();
                        player.Path = path;
                        player.Play();
                    }

                 
                }
                else
                {
                    // With no path only the download view is shown; no download is started here
                    // and no player listeners are attached.
                    videoDownMed.ShowView();
                }
                Debug.Log(" acmscene player path :  " + path);
                
                coverBtn.onClick.AddListener(() =>
                {
                    UserClickAction();
                });

                if (closeBtn != null)
                {
                    closeBtn.onClick.AddListener(()=>UserClickAction());
                }
            };
            
            
            if (_isStartCalled && onStartAction != null)
            {
                onStartAction();
                onStartAction = null;
            }
        }

        public void ClearPlayer()
        {
            Destroy(this.gameObject);
            Destroy(player.gameObject);
        }

        private void UserClickAction()
        {
            // Clicks are ignored while the download panel reports an active download, so the intro
            // cannot be closed mid-download.
            if (videoDownMed != null && videoDownMed.gameObject && videoDownMed.isDownloading)
            {
                return;
            }   
            OnIntroEnded();
        }

        private void OnDownError(Exception exc)
        {
            OnIntroEnded();
        }

        void Start()
        {
            _isStartCalled = true;
            if ( onStartAction != null)
            {
                onStartAction();
                onStartAction = null;
            }
        }
        
        
        private void OnPositionSliderValueChanged(float val)
        {
            if (blockProgressChange)
            {
                blockProgressChange = false;
                return;
            }

            // Equal values are left alone, so a slider value that already matches the player's
            // position is not written back to it.
            if (player.Position != val)
            {
                player.Position = val;
            }
        }

        private void AddListeners()
        {
            player.EventManager.PlayerPausedListener += OnPlayerPaused;
            player.EventManager.PlayerPlayingListener += OnPlayerPlaying;
            player.EventManager.PlayerStoppedListener += OnPlayerStopped;
            player.EventManager.PlayerTimeChangedListener += OnPlayerTimeChanged;
            player.EventManager.PlayerPositionChangedListener += OnPlayerPositionChanged;
            player.EventManager.PlayerEndReachedListener += OnPlayerEndReached;
            player.EventManager.PlayerEncounteredErrorListener += OnEncounteredError;
        }

        private void OnPlayerPlaying()
        {
        }
        
        private void OnEncounteredError()
        {
            OnIntroEnded();
        }

        private void OnPlayerEndReached()
        {
            // OnPlayerStopped has no body, so reaching the end is handled like an error: the intro
            // ends.
            OnPlayerStopped();
            OnIntroEnded();
        }

        private void OnIntroEnded()
        {
            // hideTween acts as a latch: only the first call starts the fade and teardown, and
            // later calls from events or buttons do nothing.
            if (hideTween ==null)
            {
                var cg = coverBtn.GetComponent<CanvasGroup>();
                // Fades the cover button's CanvasGroup to 0.9 alpha over 1 second; the teardown
                // below waits for this fade to finish.
                hideTween = cg.DOFade(0.9f, 1f);
                hideTween.onComplete = () =>
                {
                    // onComplete is invoked before the player stops and the objects are destroyed;
                    // it must be set by then, because invoking a null delegate throws.
                    onComplete();
                    player.Stop();
                    Destroy(this.gameObject);
                    Destroy(player.gameObject);
                    Debug.Log(" intro - destroy oldu ");
                };
                
                if (cg == null)
                {
                    Debug.Log("cg null");
                }
            }
        }

        private void OnPlayerPrepared(Texture2D texture2d)
        {
        }

        private void OnPlayerStopped()
        {
        }

        private void PlayPauseToggleChanged(bool val)
        {
            // A false toggle value means play; true means pause.
            if (!val)
            {
                player.Play();
            }
            else
            {
                player.Pause();
            }
        }

        private void OnPlayerPaused()
        {
        }

        private void RemoveListeners()
        {
        }


        public void OnPlayerTimeChanged(long time)
        {
        }

        public void OnPlayerPositionChanged(float position)
        {
        }

        private void InitEvents()
        {
        }

        public GameObject GetGameObject()
        {
            return this.gameObject;
        }

        public SceneResDm GetSceneResDm()
        {
            return sceneDm;
        }

        /// <summary>
        /// Drops the scene data and player references without stopping or destroying the player.
        /// </summary>
        public void DestroyScene()
        {
            sceneDm = null;
            player = null;
        }

        /// <summary>
        /// Returns null rather than an empty list.
        /// </summary>
        public List<IMedView> GetMedViews()
        {
            return null;
        }

        public List<IMedView> GetMedPrefabs()
        {
            return null;
        }
    }
}
