/*
 * Plays one content item's video inside the scene and drives its UI, navigation, resume position
 * and ads. SetSceneDm stores the scene model and waits for the start stream to complete. Then
 * either PlaySceneMedia runs directly or the model is handed to pcComp, which calls PlaySceneMedia
 * later. PlaySceneMedia records the last visited content and checks connectivity and access. It
 * then sets the player path, directly or after a download, and plays, showing an ad first when the
 * content asks for one. Player and UI events are attached once by AddListeners. Their handlers
 * share contentRegDm.lastTime, _lastTime, _mediaLength and blockProgressChange to persist the
 * position, throttle time labels and keep the slider from fighting user seeks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.App.Commands;
using Assets.Scripts.App.Comp;
using Assets.Scripts.App.Comp.AlcUI.UIButtons;
using Assets.Scripts.Common;
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Log;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Mdl.AlcAnalytics;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Lms.lmsComp;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.Media.Video.Core;
using Assets.Scripts.Mdl.Media.Video.Utils;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using App.EvneMex;
using App.Comp;
using App.Core;
using App.Dm;
using Lms.Dm;
using UMP;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Mdl.Media.Video
{
    
    public class MIMETOScene : SmObservableTriggerBase, IScene, IMedViewProvider, IMimetoPlayer
    {
        public LmsName starterLms = LmsName.rabbimiSeviyorum;
        long timePassed = 0;
        public UniversalMediaPlayer player;
        public VideoBaseUIView uiView;
        LmsContentRegDm contentRegDm;
        SceneResDm sceneDm;
        MimetoVideoModelBase mimetoDm;
        /// <summary>
        /// Time in ms last pushed to the UI labels, used to throttle updates to one per 400 ms;
        /// reset to 0 on seek and content change.
        /// </summary>
        long _lastTime = 0;
        /// <summary>
        /// Length in ms, with -1 meaning not known yet; set from player.Length by whichever of
        /// OnPlayerPrepared or OnPlayerPlaying first sees it unset.
        /// </summary>
        private long _mediaLength = -1;
        RewardDm.RewardEntity rewardEnt;
        VideoRewardMed rewardMed;
        /// <summary>
        /// Count of position events to ignore after a slider seek: set to 3 in
        /// OnPositionSliderValueChanged and counted down in OnPlayerPositionChanged.
        /// </summary>
        private int blockProgressChange =-1;
        /// <summary>
        /// Set by AddListeners so its handlers are attached once, although PlaySceneMedia calls it
        /// for every content played.
        /// </summary>
        private bool eventsInitFlag;
        public event Action<SceneResDm> SceneDmSetListener;
        public LmsSharedAssetsProvider sharedAssetsProvider;
        public MimetoPcSceneHelper pcComp;
        
        /// <summary>
        /// When true, OnPlayerEndReached only sets the pause state and skips the repeat and
        /// auto-next cookie options.
        /// </summary>
        public bool useCustomReachEndEvent;
        
        
        /// <summary>
        /// When no content is current, the argument is replaced by the first content of the first
        /// chapter of starterLms. regTimeSetFlag is cleared so the next prepare may seek to the
        /// saved position. Playback waits until the start stream completes, because OnSceneReady is
        /// passed as the onCompleted callback.
        /// </summary>
        public void SetSceneDm(SceneResDm _sceneDm)
        {
            if (LmsDataService.ins.currContent == null )
            {
                LmsDataService.ins.InitLmsDm(starterLms.ToString());
                
                var cp = LmsDataService.ins.treeDm.chapters[0];
                LmsDataService.ins.SetChapter(cp);
                LmsDataService.ins.SetContentNode(cp.contentList[0]);
                _sceneDm = cp.contentList[0].sceneNode;
            }
            
            regTimeSetFlag = false;
            _videoState = MimetoVideoState.Idle;
            this.sceneDm = _sceneDm;
            
            StartAsObservable().Subscribe(
                x => { },
                OnSceneReady
            );
        }

        /// <summary>
        /// Counts seconds while no ad is showing and the LMS is not surelerDualar. After more than
        /// 60 seconds, it resets and, on a coin flip, asks for an ad, so an ad comes at most once
        /// per minute on about half of the minutes.
        /// </summary>
        private void Update()
        {
            if (Singleton<CalvaRex>.Instance.isShowing == false && LmsDataService.ins.lmsName!=LmsName.surelerDualar)
            {
                adsShowTime += UnityEngine.Time.deltaTime;
                if (adsShowTime > 60)
                {
                    adsShowTime = 0;
                    bool flag = RandomUtil.NextBool();
                    if (flag)
                    {
                        Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(null);
                    }
                }
            }
        }

        /// <summary>
        /// Without pcComp the video plays at once; with it, pcComp gets the model and decides when
        /// to call PlaySceneMedia. Listeners are notified in both cases.
        /// </summary>
        void OnSceneReady()
        {
            if (!pcComp)
            {
                PlaySceneMedia(sceneDm);
            }
            else
            { 
                pcComp.SetSceneDm(sceneDm);
            }
            if (SceneDmSetListener != null)
            {
                SceneDmSetListener(sceneDm);
            }
        }

        /// <summary>
        /// Reads the current content and chapter from LmsDataService rather than from the argument,
        /// so the service must already point at the content being played.
        /// </summary>
        public void PlaySceneMedia(SceneResDm sceneDm)
        {
            var lmsContent = LmsDataService.ins.currContent;
            var chapter = LmsDataService.ins.currChapter;
            contentRegDm = LmsDataService.ins.currContent.contentRegDm;
            this.sceneDm = sceneDm;
            global::App.Dm.CGReg.ins.currentLmsReg.lastVisitedChapter = chapter.groupDm.name;
            global::App.Dm.CGReg.ins.currentLmsReg.lastVisitedContent = sceneDm.key;


            mimetoDm = lmsContent.GetMimetoVideModel();

            // An empty path skips playback and only shows the download view; the path is read
            // again after a forced download.
            var path = mimetoDm.GetAvailblePath();
            Debug.Log("path : " + path);

            LmsChapterRegDm chapterRegDm = chapter.chapterRegDm;
            rewardEnt = chapterRegDm.GetRawardEntity();

            uiView.OnSceneMediaSet(sceneDm, mimetoDm);

            // Accessible content that is not stored locally cannot play offline, so an alert is
            // shown and closing it leaves the content through BackHandler.
            if (lmsContent.accessible == true && mimetoDm.existOnLocal == false &&
                Application.internetReachability == NetworkReachability.NotReachable)
            {
                string msg1 = LangDm.ins.Lcl("msg_no_internet_connection");
                string msg2 = LangDm.ins.Lcl("msg_content_can_use_after_download","İçerikleri indirerek internet bağlantısı olmadan da kullanabilirsiniz.");
                var msg = msg1 + "\n" + msg2;
                uiView.ShowView();
                uiView.SetPauseState();
               MessageBoxMed.ShowAlert(msg, delegate(int x)
                {
                    BackHandler();
                });
                
                return;
            }

            // Inaccessible content opens the purchase dialog, and its cancel action leaves through
            // BackHandler; this check is skipped in the editor so locked content can be played
            // there.
            if(lmsContent.accessible==false && (!Application.isEditor))
            {
                uiView.ShowView();
                uiView.SetPauseState();
                IAPDialogTrigger d = new IAPDialogTrigger(delegate { }, () => { BackHandler(); });
                d.LmsContentTriggerAction();
                return;
            }

            // Final step of the start sequence: marks the UI as preparing and starts the player;
            // OnPlayerPrepared then handles the resume seek.
            Action goOn = delegate
            {
                uiView.PlayerIsPreparing();
                player.Play();
            };

            // When showAdsBeforeStart is set, goOn is passed as the ad callback so playback starts
            // after the ad; otherwise goOn runs at once. Both LMS branches follow this rule.
            Action adsBridge = delegate
            {
                Debug.Log("acmscene adsbridge");
                if (LmsDataService.ins.lmsName == LmsName.namazHocasi)
                {
                    if (lmsContent.showAdsBeforeStart)
                    {
                        Debug.Log("acmscene namaz ads");
                        Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(goOn);
                    }
                    else
                    {
                        goOn();
                    }
                }
                else
                {
                    if (lmsContent.showAdsBeforeStart)
                    {
                        Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(goOn);
                    }
                    else
                    {
                        goOn();
                    }
                }
            };
            
            
            if (!string.IsNullOrEmpty(path))
            {
                
                uiView.VideoWillBegin(lmsContent);
                // Must run before the path is set so the prepare and playing events of this first
                // path reach their handlers.
                AddListeners();

                // Re-reads the path because the download changes which source GetAvailblePath
                // returns, and checks the player because it may be gone by the time the download
                // finishes.
                Action successVideoDownload = delegate
                {
                    sharedAssetsProvider?.videoDownMed?.HideView();
                    if (player)
                    {
                        path = mimetoDm.GetAvailblePath();
                        videoPathSetTime = Time.time;
                        player.Path = path;
                        uiView.ChangeThemaBySource(mimetoDm.vidSourceType);
                        adsBridge();
                    }
                }; 
                
                // A forced download plays only through successVideoDownload; the error handler
                // just logs, so a failed download leaves the player without a path.
                if (mimetoDm.forceDownload)
                {
                    sharedAssetsProvider.videoDownMed?.DownloadSceneContent(
                        successVideoDownload,
                        videoDownloadErrorHandler);
                }
                else
                {
                    path = path.Trim();
                    videoPathSetTime = Time.time;
                    uiView.ChangeThemaBySource(mimetoDm.vidSourceType);
                    player.Path = path;
                    adsBridge();
                }
                
            }
            else
            {
                sharedAssetsProvider.videoDownMed?.ShowView();
            }
            
            // Runs even when the path was empty and only the download view was shown.
            RallarexLmsAnalytics.OnLmsVideoStart(lmsContent);

        }

        private void videoDownloadErrorHandler(Exception obj)
        {
            Debug.LogWarning("hata : " + obj);
        }

        public void StopMedia()
        {
            player.Stop(false);
        }

        /// <summary>
        /// At the first content, GetPrevScreenDm returns null and nothing happens. A previous video
        /// is switched in place; any other scene type goes through a scene command.
        /// </summary>
        void PrevContentAction()
        {
            var d = LmsDataService.ins.treeDm.GetPrevScreenDm(sceneDm);
            if (d == null)
            {
                return;
            }
            if (d.GetSceneType() == SceneType.LmsContentVideo)
            {
                UpdateSceneDm(d);
            }
            else
            {
                Facade.ins.Fire(new SceneCommand() { action = SceneAction.LoadPrevLmsScene});
            }    
        }
        
        
        /// <summary>
        /// At the last content nothing happens. The next model is replayed in place only when its
        /// name matches the current scene's; otherwise the next LMS scene is loaded.
        /// </summary>
        void NextContentAction()
        {
            var d = LmsDataService.ins.treeDm.GetNextScreenDm(sceneDm);
            if (d == null)
            {
                return;
            }
            if (sceneDm.name == d.name)
            {
                UpdateSceneDm(d);
            }
            else
            {
                Facade.ins.Fire(new SceneCommand() { action = SceneAction.LoadNextLmsScene });
            }
        }

        /// <summary>
        /// Switches content without reloading the scene. The old position is saved only past 1000
        /// ms, so a quick skip does not overwrite a stored resume time with a near-zero value.
        /// regTimeSetFlag is not cleared, so the new content gets no resume seek in
        /// OnPlayerPrepared.
        /// </summary>
        public void UpdateSceneDm(SceneResDm dm)
        {
            _lastTime = 0;
            _mediaLength = -1;
            
            if (player!=null)
            {
                if (player.IsReady && player.Time > 1000)
                {
                    contentRegDm.lastTime = player.Time;    
                }
                if (player.IsPlaying)
                {
                    player.Stop();    
                }
                
            }
            
            var d= LmsDataService.ins.SetContentScreen(dm.key);
            // On iPhone and the Windows editor, the content is replayed through a
            // ContentPlayCommand instead of reusing this player.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (player)
                {
                    player.Stop();
                }
                Facade.ins.Fire(new ContentPlayCommand() { contentName = dm.key,chapterName = d.parent.Name});
                return;
            }
            PlaySceneMedia(dm);
        }

        /// <summary>
        /// Saves the position only if the player is ready, then leaves to the PC list when pcComp
        /// exists or exits the LMS content otherwise.
        /// </summary>
        void BackHandler()
        {
            if (player)
            {
                if (player.IsReady)
                {
                    contentRegDm.lastTime = player.Time;    
                }
                player.Stop();
            }

            if (pcComp)
            {
                pcComp.HomdeBtnAction();
            }
            else
            {
                Facade.ins.Fire(new SceneCommand() { action = SceneAction.ExitLmsContent });
            }
            
        }

        /// <summary>
        /// Resetting _lastTime lets the next time event update the labels at once, even after a
        /// backward seek. A value equal to the current position causes no seek.
        /// </summary>
        void OnPositionSliderValueChanged(float val)
        {
            _lastTime = 0;
            if (rewardMed != null)
            {
                rewardMed.ResetCache();
            }
            if (player && player.Position != val)
            {
                blockProgressChange = 3;
                player.Position = val;
            }
        }

        void AddListeners()
        {
            if (eventsInitFlag)
            {
                return;
            }
            eventsInitFlag = true;
            uiView.progressView.onValueChanged += OnPositionSliderValueChanged;
            uiView.backButton.onClick.AddListener(delegate { BackHandler(); });
            uiView.nextButton.onClick.AddListener(delegate { NextContentAction(); });
            uiView.prevButton.onClick.AddListener(delegate { PrevContentAction(); });
            player.AddEncounteredErrorEvent(OnPlayerEncounteredError);
            player.EventManager.PlayerPreparedListener += OnPlayerPrepared;
            player.EventManager.PlayerPausedListener += OnPlayerPaused;
            player.EventManager.PlayerPlayingListener += OnPlayerPlaying;
            player.EventManager.PlayerStoppedListener += OnPlayerStopped;
            player.EventManager.PlayerTimeChangedListener += OnPlayerTimeChanged;
            player.EventManager.PlayerPositionChangedListener += OnPlayerPositionChanged;
            player.EventManager.PlayerEndReachedListener += OnPlayerEndReached;
            uiView.playPauseButton.onToggleChanged += PlayPauseToggleChanged;
        }

        /// <summary>
        /// Offline errors only show a toast. A YouTube source error clears youtubePath and replays
        /// the content through a command, which lets the model pick a different source; other
        /// errors are only logged.
        /// </summary>
        void OnPlayerEncounteredError()
        {
            RallarexLogger.SendError(player.GetLastEventMsg());
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Toast.ShowOnce(LangDm.ins.Lcl("msg_no_internet_connection"), 4, 6565, ToastType.WARNING);
                return;
            }
            if (mimetoDm.vidSourceType == VideoSource.Youtube)
            {
                Debug.Log("youtube video oynatma sorunu ");
                mimetoDm.youtubePath = null;
                Facade.ins.Fire(new ContentPlayCommand() { contentName = sceneDm.key, chapterName = sceneDm.parent.name });
            }
        }

        /// <summary>
        /// repeatSingleVideo takes priority over autoPlayVideo; with neither set, the video stays
        /// at its end in pause state.
        /// </summary>
        void OnPlayerEndReached()
        {
            OnPlayerStopped();
            if (!useCustomReachEndEvent)
            {
                if (CookieHelper.appCookie.repeatSingleVideo)
                {
                    player.Play();
                }
                else
                {
                    if (CookieHelper.appCookie.autoPlayVideo)
                    {
                        NextContentAction();
                    }
                }    
            }
            
        }

        /// <summary>
        /// Only SetSceneDm clears this flag, so the saved-position seek happens at most once per
        /// SetSceneDm call.
        /// </summary>
        private bool regTimeSetFlag = false;
        /// <summary>
        /// A reward tracker is rebuilt on every prepare with the new length. The saved position is
        /// resumed only if more than 3000 ms would remain: with a length of 120000 ms, a lastTime
        /// of 60000 resumes at 60000, but 118500 leaves 1500 ms, so playback starts at 0. iPhone
        /// skips the seek, and every prepare ends in Play.
        /// </summary>
        void OnPlayerPrepared(int p0, int p1)
        {
            rewardMed = new VideoRewardMed(sceneDm, mimetoDm, player.Length);
            if (player.Length > 0)
            {
                if (_mediaLength < 0)
                {
                    _mediaLength = player.Length;
                    SetMediaLength(_mediaLength);
                }
                
                if (!regTimeSetFlag && Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    regTimeSetFlag = true;
                    
                    // Shadows the starterLms field with the active LMS from the service, which is
                    // what the surelerDualar check uses.
                    var starterLms = LmsDataService.ins.lmsName;
                    if (contentRegDm != null && contentRegDm.lastTime > 0 &&
                        starterLms != LmsName.surelerDualar)
                    {
                        if (_mediaLength - contentRegDm.lastTime > 3000)
                        {
                            player.Time = contentRegDm.lastTime;
                        }
                        else
                        {
                            player.Time = 0;

                        }
                    }
                    else
                    {
                        player.Time = 0;
                    }
                }
            }
            
            if (uiView)
            {
                uiView.PlayerPrepared();
            }
            player.Play();
        }

   
        void OnPlayerStopped()
        {
            uiView.SetPauseState();
        }

        /// <summary>
        /// A false value means play and true means pause; after playing, the controls hide after a
        /// delay of 2.
        /// </summary>
        void PlayPauseToggleChanged(bool val)
        {
            if (!player || !uiView)
            {
                return;
            }
            if (!val)
            {
                player.Play();
                uiView.StartDelayedHideAction(2);
                
            }
            else
            {
                PauseAction();
            }
        }

        /// <summary>
        /// Also called from OnApplicationPause, so the controls are visible again when the app
        /// returns.
        /// </summary>
        void PauseAction()
        {
            player.Pause();
            uiView.StopCoroutine("DelayedHideUI");
            if (!uiView.viewVisible)
            {
                uiView.ShowView();
            }
        }

        /// <summary>
        /// Sets the length when OnPlayerPrepared saw a length of 0 or less.
        /// </summary>
        void OnPlayerPlaying()
        {
            if (player && uiView && _mediaLength < 0)
            {
                _mediaLength = player.Length;
                SetMediaLength(_mediaLength);
            }
            
            if (uiView)
            {
                uiView.OnPlayBegin();
            }
        }

        /// <summary>
        /// Converts milliseconds to a TimeSpan for the total-time label, so 125000 ms becomes 2
        /// minutes 5 seconds before formatting.
        /// </summary>
        void SetMediaLength(long mediaLength)
        {
            var ts = TimeSpan.FromMilliseconds(mediaLength);
            string txt = ts.ToPlayerString();

            uiView.totalTimeLabel.text = txt;
        }

        void OnPlayerPaused()
        {
            uiView.SetPauseState();
        }
        
        /// <summary>
        /// Detaches the player event handlers from AddListeners; called from DestroyScene before
        /// the player is stopped and released.
        /// </summary>
        void RemoveListeners()
        {
            player.RemoveEncounteredErrorEvent(OnPlayerEncounteredError);
            player.EventManager.PlayerPreparedListener -= OnPlayerPrepared;
            player.EventManager.PlayerPausedListener -=OnPlayerPaused;
            player.EventManager.PlayerPlayingListener -= OnPlayerPlaying;
            player.EventManager.PlayerStoppedListener -= OnPlayerStopped;
            player.EventManager.PlayerTimeChangedListener -= OnPlayerTimeChanged;
            player.EventManager.PlayerPositionChangedListener -= OnPlayerPositionChanged;
            player.EventManager.PlayerEndReachedListener -= OnPlayerEndReached;
        }

        /// <summary>
        /// The position is saved on every tick, but labels and rewards update at most every 400 ms.
        /// With _lastTime 1000, a time of 1300 is skipped and 1450 is shown. After a backward seek
        /// the difference is negative, which is why seeks reset _lastTime to 0. Times of
        /// int.MaxValue or more are ignored.
        /// </summary>
        public void OnPlayerTimeChanged(long time)
        {
            
            contentRegDm.lastTime = time;
            
            if (time - _lastTime < 400)
            {
                return;
            }

            if (time >= int.MaxValue)
            {
                return;
            }

            var tempSpan = TimeSpan.FromMilliseconds(time);
            rewardMed.UpdateTime(time);
            uiView.SetPassetTimeText(tempSpan);
            _lastTime = time;
        }

        /// <summary>
        /// Skips updates while blockProgressChange is positive, so the first three position events
        /// after a seek do not move the slider back.
        /// </summary>
        public void OnPlayerPositionChanged(float position)
        {
            if (uiView)
            {
                if (blockProgressChange > 0)
                {
                    blockProgressChange--;
                    return;
                }
                uiView.progressView.value = position;
            }
        }

        void InitEvents()
        {
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public SceneResDm GetSceneResDm()
        {
            return sceneDm;
        }

        /// <summary>
        /// Only runs while player is set, and it nulls player, so a second call does nothing.
        /// </summary>
        public void DestroyScene()
        {
            if (player != null)
            {
                RemoveListeners();

                if (player.IsPlaying)
                {
                    player.Stop();
                }
                player = null;

                uiView.DestroyView();

                sceneDm = null;
                contentRegDm = null;
                mimetoDm = null;

                player = null;
                uiView = null;
                rewardMed = null;
                sharedAssetsProvider.DestroyProvider();
            }

        }

        public List<IMedView> GetMedViews()
        {
            return null;
        }

        public List<IMedView> GetMedPrefabs()
        {
            return null;
        }

        /// <summary>
        /// The PC helper passes slider values multiplied by 100, so the player receives a 0–100
        /// range.
        /// </summary>
        public void SetVolume(float val)
        {
            player.Volume = val;
        }

        public UniversalMediaPlayer GetPlayer()
        {
            return player;
        }
        
        protected override void RaiseOnStart()
        {}
        
        protected override void RaiseOnAwake()
        {}

        /// <summary>
        /// Pauses when the app goes to the background; resuming does not restart playback.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (pause && player)
            {
                if (player.IsPlaying)
                {
                    PauseAction();
                }
            }
            
        }
        
        protected override void RaiseOnCompletedOnDestroy()
        {
            DestroyScene();
        }
        
        private MimetoVideoState _videoState = MimetoVideoState.Idle;
        /// <summary>
        /// Time.time at the moment a path was assigned to the player.
        /// </summary>
        private float videoPathSetTime;
        /// <summary>
        /// Seconds counted by Update toward the next ad chance.
        /// </summary>
        private float adsShowTime = 0;
    }
}
