/*
 * Plays the ordered video parts of one LMS content node in a Unity scene, using a
 * UniversalMediaPlayer and a VideoBaseUIView. SetSceneDm wires the UI listeners and calls
 * UpdateSceneDm. UpdateSceneDm prepares the player, syncs LmsDataService to the scene key and
 * calls PlaySceneMedia, which builds a NamazVideoTracker and starts the first part through
 * PlayNextPart. Player events come back through AddListeners. End of media pops the next part from
 * the tracker, time ticks are throttled and passed to the tracker and the time label, and position
 * events move the slider. When no parts are left, navigation moves to the next screen of the scene
 * tree, either reloading in place or by firing a SceneCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using App.Comp;
using App.Core;
using App.Dm;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Log;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Mdl.AlcAnalytics;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel.Entities;
using Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer.ThumbView;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Lms.lmsComp;
using Assets.Scripts.Mdl.Media.Video;
using Assets.Scripts.Mdl.Media.Video.Core;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using DG.Tweening;
using UMP;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Lms.Dm;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer

{
    public class NamazVideoPlayer : MonoBehaviour, IScene, IMedViewProvider, INamazTrackerListerner, IMimetoPlayer
    {
        /// <summary>
        /// Template for every player instance. ReCreatePlayer clones it under the same parent, and
        /// the prefab itself is left inactive.
        /// </summary>
        public UniversalMediaPlayer mediaPlayerPrefab;
        private UniversalMediaPlayer player;

        public VideoBaseUIView uiView;

        private SceneResDm sceneDm;

        public NamazLmsContentNode contentNode;
        /// <summary>
        /// Time in ms of the last tick forwarded to the tracker. OnPlayerTimeChanged drops ticks
        /// within 600 ms of it. It is reset to 0 when a part starts or the slider moves, so the
        /// next tick from the new spot is not dropped.
        /// </summary>
        private long _lastTime;
        private NamazVideoTracker tracker;
        public NamazThumbPanel thumbPanel;

        public LmsSharedAssetsProvider lmsSharedAssetProvider;
        public MimetoPcSceneHelper pcComp;

        public ARVideoCanvasHelper mediaCanvasHelper;
        /// <summary>
        /// Timeline node to seek to once a newly started part reports prepared. A thumb click that
        /// switches parts sets it, and OnPlayerPrepared consumes it and clears it.
        /// </summary>
        private NhTimelineNode waitingNode;

        /// <summary>
        /// Length in ms read each time playback starts. It is -1 until the first playing event.
        /// </summary>
        private long _mediaLength = -1;
        //----------------------------ads--------------------
        private float adsShowTime = 0f;
        private bool startupAds;
        /// <summary>
        /// Number of upcoming position events that must not move the slider. A slider drag sets it
        /// to 3, and each skipped event lowers it by one until it reaches 0. It starts at -1,
        /// which, like 0, blocks nothing.
        /// </summary>
        private int blockProgressChange = -1;

        public void SetSceneDm(SceneResDm _sceneDm)
        {
            // With no content selected, the given scene is ignored and a fixed chapter and content
            // of the namazHocasi tree are selected, and that content's scene node is used instead.
            if (LmsDataService.ins.currContent == null)
            {
                LmsDataService.ins.InitLmsDm(LmsName.namazHocasi);
                var chapterDm = LmsDataService.ins.treeDm.GetChapter("namazlar_kiz");
                LmsDataService.ins.SetChapter(chapterDm);

                var content = chapterDm.GetContentDm("kiz_namaz_ikindi");
                LmsDataService.ins.SetContentNode(content);
                Debug.Log("nhs : " + content.sceneNode.key);
                _sceneDm = content.sceneNode;
            }

            thumbPanel.OnNodeClick.AddListener(ThumbClickHandler);
            uiView.progressView.onValueChanged += OnPositionSliderValueChanged;
            uiView.backButton.onClick.AddListener(() => { BackHandler(); });
            uiView.nextButton.onClick.AddListener(() => { NextContentAction(); });
            uiView.prevButton.onClick.AddListener(() => { PrevContentAction(); });
            UpdateSceneDm(_sceneDm);
        }

        /// <summary>
        /// On iPhone and in the Windows editor, an existing player is paused, released, detached
        /// from the canvas helper and destroyed. On other platforms an existing player is kept. A
        /// new clone is made only when no player remains, so AddListeners runs only for fresh
        /// instances.
        /// </summary>
        void ReCreatePlayer()
        {
            if (player)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer ||
                    Application.platform == RuntimePlatform.WindowsEditor)
                {
                    if (player.IsPlaying) player.Pause();
                    player.Release();
                    mediaCanvasHelper.ClearMediaPlayer();
                    Destroy(player.gameObject);
                    player = null;
                }
            }

            if (!player)
            {
                // Deactivating the prefab first makes the clone come out inactive. It is switched
                // on only after it has been parented.
                mediaPlayerPrefab.gameObject.SetActive(false);
                player = GameObject.Instantiate(mediaPlayerPrefab, mediaPlayerPrefab.transform.parent, false);
                player.gameObject.SetActive(true);

                mediaCanvasHelper.AddMediaPlayer(player);
                AddListeners();
            }
        }

        /// <summary>
        /// Switching to a different part remembers the node so OnPlayerPrepared can seek again once
        /// the new media is ready. The seek below is issued right away in either case.
        /// </summary>
        private void ThumbClickHandler(NhContentPartVm part, NhTimelineNode node)
        {
            if (part != tracker.currentPart)
            {
                PlayPart(part);
                if (node != null) waitingNode = node;
            }

            if (node != null)
            {
                // Node times are in seconds, and 0.1 s is added to land just inside the node. For
                // example, a start of 12 seeks to 12100 ms.
                SeekPlayer(node.startTime + .1f);
            }
        }

        void SeekPlayer(float startTime)
        {
            player.Time = (long)(startTime * 1000);
        }


        /// <summary>
        /// initialCall is false only when called from end-of-media. In that case the player is
        /// recreated on iPhone and in the Windows editor before the next part loads. A popped null
        /// means the tracker has no parts left, and navigation moves to the next screen.
        /// </summary>
        public void PlayNextPart(bool initialCall)
        {
            bool recreateNeed = false;
            if (!initialCall)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer ||
                    Application.platform == RuntimePlatform.WindowsEditor)
                    recreateNeed = true;
            }

            uiView.HideNavButtons(false);
            waitingNode = null;
            var part = tracker.PopPart();
            String path = null;
            if (part == null)
            {
                NextContentAction();
            }
            else
            {
                if (recreateNeed) ReCreatePlayer();

                MimetoVideoModelBase mimetoDm = part.model.GetVideoModel();
                // Media that is not stored locally cannot play offline. The UI is shown paused,
                // and dismissing the alert exits the content. This return skips the _lastTime
                // reset below.
                if (!mimetoDm.existOnLocal && Application.internetReachability == NetworkReachability.NotReachable)
                {
                    string title = LangDm.ins.Lcl("msg_no_internet_connection", null);
                    string message = LangDm.ins.Lcl("msg_content_can_use_after_download", "İçerikleri indirerek internet bağlantısı olmadan da kullanabilirsiniz.");
                    var warnMessage = title + "\n" + message;
                    uiView.ShowView(true);
                    uiView.SetPauseState();
                    MessageBoxMed.ShowAlert(warnMessage, x => BackHandler());
                    return;
                }

                // goOn is the only place playback actually starts on this path, after any ad has
                // been handled.
                Action goOn = () =>
                {
                    player.Play();
                    uiView.PlayerIsPreparing();
                };

                // If an ad is already on screen, playback starts at once. Otherwise, when the
                // content asks for an ad before start, goOn runs as the ad's completion callback.
                Action adsBridge = () =>
                {
                    if (Singleton<CalvaRex>.Instance.isShowing)
                    {
                        goOn();
                        return;
                    }
                    
                    if (LmsDataService.ins.currContent.showAdsBeforeStart)
                    {
                        Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(goOn);
                    }
                    else
                    {
                        goOn();
                    }
                };

                // Runs after the download completes. The path is read again because, after
                // downloading, GetAvailblePath may return a different location than before.
                Action startingHandler = () =>
                {
                    lmsSharedAssetProvider.videoDownMed?.HideView();

                    path = mimetoDm.GetAvailblePath();
                    player.Path = path;
                    adsBridge();
                };

                // This value is used only by the non-download branch and by the log line. The
                // download branch sets its own path in startingHandler.
                path = mimetoDm.GetAvailblePath();
                if (mimetoDm.forceDownload)
                {
                    lmsSharedAssetProvider.videoDownMed?.DownloadSceneContent(startingHandler, videoDownloadErrorHandler);
                }
                else
                {
                    path = path.Trim();
                    player.Path = path;
                    adsBridge();
                }
            }

            _lastTime = 0;
            Debug.Log("path " + path);
        }


        /// <summary>
        /// Jumps straight to a chosen part and skips the offline check, download and ad steps that
        /// PlayNextPart applies. If the part has no available path, the tracker still moves to it,
        /// but the player keeps its current media.
        /// </summary>
        public void PlayPart(NhContentPartVm part)
        {
            tracker.SetCurrentPart(part);
            var partPath = part.model.GetVideoModel().GetAvailblePath();
            if (partPath != null)
            {
                ReCreatePlayer();
                player.Path = partPath;
                player.Play();
            }

            Debug.Log("path " + partPath);
        }

        void Update()
        {
            // The ad timer only runs while no ad is showing. After 60 s it resets, and an ad is
            // requested only when RandomUtil.NextBool returns true, so a given minute may pass
            // with no ad.
            if (!Singleton<CalvaRex>.Instance.isShowing)
            {
                adsShowTime += Time.deltaTime;
                if (adsShowTime > 60)
                {
                    adsShowTime = 0;
                    if (RandomUtil.NextBool())
                    {
                        Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(null);
                    }
                }
            }
        }

        private void videoDownloadErrorHandler(Exception obj)
        {
            Debug.LogWarning("hata : " + obj);
        }

        /// <summary>
        /// A null result leaves the screen as is. A screen with the same name as the current one is
        /// reloaded in place through UpdateSceneDm. Any other screen is loaded by firing a
        /// LoadLmsContent command with its key.
        /// </summary>
        private void PrevContentAction()
        {
            var prevNode = ResManager.ins.dm.sceneTree.GetPrevScreenDm(sceneDm);
            if (prevNode == null)
                return;

            if (prevNode.name == sceneDm.name)
            {
                UpdateSceneDm(prevNode);
                return;
            }

            var cmd = new SceneCommand
            {
                sceneKey = prevNode.key,
                action = SceneAction.LoadLmsContent
            };
            Facade.ins.Fire(cmd);
        }

        /// <summary>
        /// Same rules as PrevContentAction, in the forward direction. It is also the fallback when
        /// PlayNextPart runs out of parts.
        /// </summary>
        private void NextContentAction()
        {
            var nextNode = ResManager.ins.dm.sceneTree.GetNextScreenDm(sceneDm);
            if (nextNode == null)
                return;

            if (nextNode.name == sceneDm.name)
            {
                UpdateSceneDm(nextNode);
                return;
            }

            var cmd = new SceneCommand
            {
                sceneKey = nextNode.key,
                action = SceneAction.LoadLmsContent
            };
            Facade.ins.Fire(cmd);
        }

        /// <summary>
        /// Shared exit path for the back button, the offline alert and the cancel branch of the IAP
        /// dialog.
        /// </summary>
        private void BackHandler()
        {
            var cmd = new SceneCommand
            {
                action = SceneAction.ExitLmsContent
            };
            Facade.ins.Fire(cmd);
        }

        void OnPositionSliderValueChanged(float val)
        {
            // Cleared so the first time tick after the jump passes the 600 ms filter in
            // OnPlayerTimeChanged.
            _lastTime = 0;
            if (player && player.Position != val)
            {
                blockProgressChange = 3;
                player.Position = val;
            }
        }


        /// <summary>
        /// Called only from ReCreatePlayer for a freshly created instance. The play/pause toggle
        /// handler is added on each such call.
        /// </summary>
        private void AddListeners()
        {
            player.EventManager.PlayerPausedListener += OnPlayerPaused;
            player.EventManager.PlayerPlayingListener += OnPlayerPlaying;
            player.EventManager.PlayerStoppedListener += OnPlayerStopped;
            player.EventManager.PlayerTimeChangedListener += OnPlayerTimeChanged;
            player.EventManager.PlayerPositionChangedListener += OnPlayerPositionChanged;
            player.EventManager.PlayerEndReachedListener += OnPlayerEndReached;
            player.EventManager.PlayerEncounteredErrorListener += PlayerEncounteredErrorListener;
            player.EventManager.PlayerPreparedListener += OnPlayerPrepared;
            // BUTTONS LISTENER
            uiView.playPauseButton.onToggleChanged += PlayPauseToggleChanged;
        }

        /// <summary>
        /// Performs the pending seek from a part-switching thumb click, then clears it so later
        /// prepares do not seek again.
        /// </summary>
        private void OnPlayerPrepared(int p0, int p1)
        {
            Debug.Log("player prepared");
            if (waitingNode != null)
            {
                SeekPlayer(waitingNode.startTime + .1f);
                waitingNode = null;
            }
            if (uiView)
            {
                uiView.PlayerPrepared();
            }
        }

        private void PlayerEncounteredErrorListener()
        {
            RallarexLogger.Error("media player hatası ..");
        }


        /// <summary>
        /// Updates the UI as for a stop, then advances with initialCall false, which can recreate
        /// the player.
        /// </summary>
        private void OnPlayerEndReached()
        {
            OnPlayerStopped();
            PlayNextPart(false);
        }

        void OnPlayerPrepared(Texture2D texture2d)
        {
        }

        void OnPlayerStopped()
        {
            uiView.playPauseButton.SetState(true);
            uiView.lockHide = true;
            // The coroutine is stopped by name, so it must keep the name DelayedHideUI in the
            // view.
            uiView.StopCoroutine("DelayedHideUI");
        }


        /// <summary>
        /// A value of true is the paused state, matching SetState(true) in OnPlayerPaused. A value
        /// of false resumes and schedules the auto-hide of the UI.
        /// </summary>
        void PlayPauseToggleChanged(bool val)
        {
            if (!val)
            {
                player.Play();
                uiView.StartDelayedHideAction();
            }
            else
            {
                PauseAction();
            }
        }

        /// <summary>
        /// Cancels the pending auto-hide and makes the controls visible, so a paused player always
        /// shows its UI.
        /// </summary>
        private void PauseAction()
        {
            player.Pause();
            uiView.StopCoroutine("DelayedHideUI");
            if (!uiView.viewVisible)
            {
                uiView.ShowView();
            }
        }

        void OnPlayerPlaying()
        {
            // Length is read on every playing event because each part, and each recreated player,
            // has its own media.
            _mediaLength = player.Length;
            SetMediaLength(_mediaLength);
            uiView.playPauseButton.SetState(false);
            uiView.lockHide = false;
        }

        void SetMediaLength(long mediaLength)
        {
            // Length in ms goes through TimeSpan and is formatted by ToPlayerString.
            String timeString = TimeSpan.FromMilliseconds(mediaLength).ToPlayerString();
            uiView.totalTimeLabel.text = timeString;
        }

        void OnPlayerPaused()
        {
            uiView.playPauseButton.SetState(true);
            uiView.lockHide = true;
            uiView.StopCoroutine("DelayedHideUI");
        }

      

        void RemoveListeners()
        {
        }

        #region TIMERELATED
        /// <summary>
        /// Ticks are ignored until the player is ready and at or above int.MaxValue. A tick is also
        /// ignored if it is within 600 ms of the last forwarded tick in either direction. For
        /// example, after 1000, a tick at 1500 is dropped and one at 1650 is forwarded. The label
        /// reads mm:ss under an hour, so 75 s shows 01:15, and hh:mm:ss above it, so 3725 s shows
        /// 01:02:05.
        /// </summary>
        public void OnPlayerTimeChanged(long time)
        {
            if (!player.IsReady)
                return;

            if (time >= int.MaxValue)
                return;

            if (Math.Abs(time - _lastTime) < 600)
                return;

            _lastTime = time;
            var timeSpan = TimeSpan.FromMilliseconds(time);
            tracker.UpdateTime(timeSpan);
            if (uiView.viewVisible)
            {
                String formattedTime = null;
                if (timeSpan.Hours == 0)
                    formattedTime = String.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);

                else formattedTime = String.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                uiView.passedTimeLabel.text = formattedTime;
            }
        }


        /// <summary>
        /// The slider is only updated while the UI is visible. After a drag, the next three events
        /// are consumed by the counter. Once it reaches 0, the check fails and updates resume.
        /// </summary>
        public void OnPlayerPositionChanged(float position)
        {
            if (uiView && uiView.viewVisible)
            {
                if (blockProgressChange > 0)
                {
                    blockProgressChange--;
                    return;
                }
                uiView.progressView.value = position;

            }
        }

        #endregion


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
        /// Releases the player but leaves its GameObject in place, destroys the tracker, and nulls
        /// the scene, player and view references.
        /// </summary>
        public void DestroyScene()
        {
            uiView.DestroyView();
            if (player != null)
            {
                player.Release();
            }

            if (tracker != null)
            {
                tracker.Destroy();
                tracker = null;
            }

            sceneDm = null;
            player = null;
            uiView = null;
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
        /// Tracker callback that highlights the active timeline node of the current part in the
        /// thumb panel.
        /// </summary>
        public void OnCueNodeChanged(NhTimelineNode node, NhContentPartVm contentPart)
        {
            thumbPanel.ChangeActiveNode(node, contentPart);
        }

        /// <summary>
        /// Reads the current content as a NamazLmsContentNode. If that cast gives null, it selects
        /// the first content of a fixed chapter instead. Outside the editor, inaccessible content
        /// shows a paused UI and an IAP dialog whose cancel exits, and it returns before any
        /// tracker is made or analytics are sent.
        /// </summary>
        public void PlaySceneMedia(SceneResDm sceneNode)
        {
            sceneDm = sceneNode;
            contentNode = LmsDataService.ins.currContent as NamazLmsContentNode;
            _lastTime = 0;
            uiView.OnSceneMediaSet(sceneDm, null);
            if (contentNode == null)
            {
                var ds = LmsDataService.ins;
                ds.InitLmsDm(LmsName.namazHocasi);
                var chapter = ds.treeDm.GetChapter("namazlar_erkek");
                ds.SetChapter(chapter);
                LmsContentNode lmsContentFirst = chapter.contentList.First();
                ds.SetContentNode(lmsContentFirst);
                contentNode = lmsContentFirst as NamazLmsContentNode;
            }

            if (contentNode.accessible == false && !Application.isEditor)
            {
                uiView.ShowView();
                uiView.SetPauseState();

                var iapDialogTrigger = new IAPDialogTrigger(() =>
                {
                }, () =>
                {
                    BackHandler();
                });
                iapDialogTrigger.LmsContentTriggerAction();
                return;
            }

            if (contentNode != null)
            {
                uiView.ShowView();
                if (uiView.titleLabel)
                {
                    uiView.titleLabel.text = contentNode.title;
                }

                thumbPanel.SetPanelData(contentNode);
                // A fresh tracker is built per scene. PlayNextPart(true) then pops its first part
                // without recreating the player.
                tracker = new NamazVideoTracker(this, contentNode);
                PlayNextPart(true);
            }
            else
            {
                lmsSharedAssetProvider.videoDownMed?.ShowView();
            }

            RallarexLmsAnalytics.OnLmsVideoStart(contentNode);
        }


        public void SetVolume(float val)
        {
            player.Volume = val;
        }

        public void StopMedia()
        {
            player.Stop(false);
        }

        public UniversalMediaPlayer GetPlayer()
        {
            return player;
        }
        /// <summary>
        /// Pausing through PauseAction, rather than the player alone, also shows the controls when
        /// the app comes back.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (pause && player && player.IsPlaying)
            {
                PauseAction();
            }
        }

        /// <summary>
        /// Entry point for every scene change. The pending seek is cleared, a player is ensured and
        /// stopped, and LmsDataService is synced to the scene key before PlaySceneMedia, which
        /// reads currContent. When present, pcComp receives the scene first.
        /// </summary>
        public void UpdateSceneDm(SceneResDm _sceneNode)
        {
            sceneDm = _sceneNode;
            waitingNode = null;
            ReCreatePlayer();
            if (player.IsPlaying) player.Stop();
            LmsDataService.ins.SetContentScreen(_sceneNode.key);
            if (pcComp == null)
            {
                PlaySceneMedia(sceneDm);
            }
            else
            {
                pcComp.SetSceneDm(sceneDm);
                PlaySceneMedia(sceneDm);
            }
        }

        
    }
}
