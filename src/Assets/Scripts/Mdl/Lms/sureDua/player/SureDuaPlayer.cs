/*
 * Plays the video for the current LMS content through a UniversalMediaPlayer and keeps the UI view
 * in step with it. SetSceneDm first makes sure some content is selected, then plays directly or
 * hands the scene to the PC helper. PlaySceneMedia blocks playback for offline or locked content,
 * rebuilds reward tracking, attaches listeners once, and then plays, downloads first, or shows the
 * download panel. Player events update the slider, time labels, pause state and reward tracker.
 * The next and previous buttons and the end of a clip either play a neighbouring video scene in
 * place or fire a SceneCommand to load another LMS scene.
 */
using System;
using Assets.Scripts.App.Comp.AlcUI.UIButtons;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video;
using Assets.Scripts.Mdl.Media.Video.Core;
using Assets.Scripts.Mdl.Media.Video.Utils;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using Assets.Scripts.Mdl.Media.Video.VideoUI.VideoInnerList;
using App.EvneMex;
using App.Comp;
using App.Dm;
using RewardDm;
using Lms.Dm;
using UMP;
using UnityEngine;
using NetworkReachability = UnityEngine.NetworkReachability;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Lms.sureDua.SureDuaModel;

namespace Assets.Scripts.Mdl.Lms.sureDua.player
{
    public class SureDuaPlayer : MonoBehaviour,IMimetoPlayer
    {
        public UniversalMediaPlayer player;                
        public VideoBaseUIView uiView;
        SceneResDm sceneDm;
        MimetoVideoModelBase mimetoDm;
        /// <summary>
        /// Last playback time in milliseconds passed on to the UI and the reward tracker; used to
        /// throttle time updates.
        /// </summary>
        long _lastTime;
        /// <summary>
        /// Set when code moves the slider, so the next slider callback is skipped and does not
        /// seek.
        /// </summary>
        bool blockProgressChange;
        RewardEntity rewardEnt;
        VideoRewardMed rewardMed;
        /// <summary>
        /// Makes AddListeners attach its handlers only once, even though PlaySceneMedia runs for
        /// every new scene.
        /// </summary>
        private bool eventsInitFlag;
        /// <summary>
        /// -1 means the length is unknown; it is reset for each new media and filled in on the
        /// first Playing event.
        /// </summary>
        private long _mediaLength=-1;
        public VideoDownloadPanelMed videoDownMed;
        public MimetoInnerVidListComp innerListComp;
        public MimetoPcSceneHelper pcComp;
        public void SetSceneDm(SceneResDm sceneDm)
        {            
            // With no content selected, loads the surelerDualar tree and selects the first content
            // of its first chapter. This needs at least one chapter with at least one content.
            if (LmsDataService.ins.currContent == null)
            {
                LmsDataService.ins.InitLmsDm(LmsName.surelerDualar.ToString());
                var ch = LmsDataService.ins.treeDm.chapters[0];
                LmsDataService.ins.SetChapter(ch);
                LmsDataService.ins.SetContentNode(ch.contentList[0]);
            }

            this.sceneDm = sceneDm;
            // Without a PC helper, playback starts here; with one, the helper receives the scene
            // data and playback is left to it.
            if (pcComp == null){
                PlaySceneMedia(sceneDm);
            }
            else{
                pcComp.SetSceneDm(sceneDm);
            }
        }
        
        public void PlaySceneMedia(SceneResDm sceneDm)
        {
            var content = LmsDataService.ins.currContent;
            var ch = LmsDataService.ins.currChapter;
            this.sceneDm = sceneDm;
            // Reset so that the next Playing event reads the new media's length.
            _mediaLength = -1;

            mimetoDm = content.GetMimetoVideModel();

            var path = mimetoDm.GetAvailblePath();

            Debug.Log("path    " + path);
            var chapterDm = ch.chapterRegDm;
            this.rewardEnt = chapterDm.GetRawardEntity();
            // A new reward mediator is built for each media, replacing the one for the previous
            // clip.
            this.rewardMed = new VideoRewardMed(sceneDm, mimetoDm, 0);

            videoDownMed.gameObject.SetActive(true);

            // Accessible content that is not stored locally cannot play without a network. The
            // view is shown paused, and closing the alert exits through BackHandler. The return
            // also skips the inner list setup.
            if (content.accessible == true && !mimetoDm.existOnLocal
                && Application.internetReachability == NetworkReachability.NotReachable)
            {
                var title = LangDm.ins.Lcl("msg_no_internet_connection");
                var msg = LangDm.ins.Lcl("msg_content_can_use_after_download", "İçerikleri indirerek internet bağlantısı olmadan da kullanabilirsiniz.");
                var allText = title + "\n" + msg;
                uiView.ShowView(true);
                uiView.SetPauseState();
                MessageBoxMed.ShowAlert(allText, x =>
                {
                    BackHandler();
                });
                return;
            }
            else if (content.accessible == false && !Application.isEditor)
            {
                uiView.ShowView(true);
                uiView.SetPauseState();
                var purhCtrl = new IAPDialogTrigger(() =>
                {
                }, () =>
                {
                    BackHandler();
                });
                purhCtrl.LmsContentTriggerAction();
                return;
            }

            // An empty path means nothing can be played yet, so the download panel is shown
            // instead.
            if (!string.IsNullOrEmpty(path))
            {
                uiView.VideoWillBegin(content);
                AddListeners();
                // Runs after a finished download and reads the path again, because the available
                // path may now point to the downloaded copy.
                Action doneAction = () =>
                {
                    videoDownMed.HideView();
                    path = mimetoDm.GetAvailblePath();
                    player.Path = path;
                    player.Play();
                };
                // Forced downloads must complete before playback starts; download errors are only
                // logged.
                if (mimetoDm.forceDownload)
                {
                    videoDownMed.DownloadSceneContent(doneAction, DownloadErrorHandler);
                }
                else
                {
                    // Only this direct branch trims the path before handing it to the player.
                    path = path.Trim();
                    player.Path = path;
                    player.Play();
                }
            }
            else
            {
                videoDownMed.ShowView();
            }

            // The inner list is optional; Unity's object check also treats a destroyed component
            // as missing.
            if(innerListComp){
                innerListComp.InitComp(content,this);
            }
        }
        void DownloadErrorHandler(Exception obj)
        {
            Debug.LogWarning("hata : " + obj.Message);
        }
        public void StopMedia()
        {
            player.Stop(false);
        }
        void Start()
        {

        }
        void PrevContentAction()
        {
            // A null result means there is no previous scene, and nothing happens. A video scene
            // plays in place without a scene load; any other type is left to the LoadPrevLmsScene
            // command.
            var dm = ResManager.ins.dm.sceneTree.GetPrevScreenDm(sceneDm);
            if (dm == null) return;
            if(dm.GetSceneType() == SceneType.LmsContentVideo)
            {
                UpdateSceneDm(dm);                
                return;
            }
            Facade.ins.Fire<SceneCommand>(new SceneCommand { action = SceneAction.LoadPrevLmsScene });
        }
        void NextContentAction()
        {
            // Mirrors PrevContentAction: a video scene plays in place, any other scene goes
            // through LoadNextLmsScene, and null means stop.
            var dm = ResManager.ins.dm.sceneTree.GetNextScreenDm(sceneDm);
            if (dm == null)
            {
                return;
            }
            else if (dm.GetSceneType() == SceneType.LmsContentVideo)
            {
                UpdateSceneDm(dm);                
                return;
            }
            Facade.ins.Fire<SceneCommand>(new SceneCommand { action = SceneAction.LoadNextLmsScene });
        }

        public void UpdateSceneDm(SceneResDm dm)
        {
            // The service's current content must change first, because PlaySceneMedia reads
            // currContent.
            LmsDataService.ins.SetContentScreen(dm.key);
            PlaySceneMedia(dm);
        }
        void BackHandler()
        {
            // When the PC helper is present, it handles leaving the content instead of the
            // ExitLmsContent command.
            if(pcComp){
                pcComp.HomdeBtnAction();
                return;
            }
            Facade.ins.Fire<SceneCommand>(new SceneCommand{action = SceneAction.ExitLmsContent});
        }
        void OnPositionSliderValueChanged(float val)
        {
            // Consumes the flag set by OnPlayerPositionChanged. For example, the player reports
            // 0.5, the slider is set to 0.5, and this callback clears the flag and returns without
            // seeking.
            if (blockProgressChange)
            {
                blockProgressChange = false;
                return;
            }

            // A seek is not watched time, so the reward tracking starts again from the new position.
            if (rewardMed != null)
            {
                rewardMed.ResetCache();
            }
            // Seeks only when the slider value differs from the player's current position.
            if (player.Position != val)
            {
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
            uiView.backButton.onClick.AddListener(() =>
            {
                BackHandler();
            });
            uiView.nextButton.onClick.AddListener(() =>
            {
                NextContentAction();
            });
            uiView.prevButton.onClick.AddListener(() =>
            {
                PrevContentAction();
            });
            // Player state events drive the UI; these subscriptions are added once, on the first
            // media that has a path.
            player.EventManager.PlayerPausedListener += OnPlayerPaused;
            player.EventManager.PlayerPlayingListener += OnPlayerPlaying;
            player.EventManager.PlayerStoppedListener += OnPlayerStopped;
            player.EventManager.PlayerTimeChangedListener += OnPlayerTimeChanged;
            player.EventManager.PlayerPositionChangedListener += OnPlayerPositionChanged;
            player.EventManager.PlayerEndReachedListener += OnPlayerEndReached;
            uiView.playPauseButton.onToggleChanged += PlayPauseToggleChanged;
        }
        void OnPlayerEndReached()
        {
            // First puts the UI in the paused state. Repeat then replays the same clip, otherwise
            // autoplay moves to the next content; with neither set, the view stays paused.
            OnPlayerStopped();
            if (CookieHelper.appCookie.repeatSingleVideo)
            {
                player.Play();
            }
            else if (CookieHelper.appCookie.autoPlayVideo)
            {
                NextContentAction();
            }
        }
        void OnPlayerStopped()
        {
            uiView.SetPauseState();
        }
        void PlayPauseToggleChanged(bool val)
        {
            // A false toggle value means play: resume and schedule the UI to hide. A true value
            // pauses, cancels the pending hide coroutine by its name, and shows the view if it is
            // hidden.
            if (!val)
            {
                player.Play();
                uiView.StartDelayedHideAction(2);
            }
            else
            {
                player.Pause();
                uiView.StopCoroutine("DelayedHideUI");
                if (!uiView.viewVisible)
                {
                    uiView.ShowView(true);
                }
            }
        }
        void OnPlayerPlaying()
        {
            // The length is read only once per media, because _mediaLength is reset to -1 in
            // PlaySceneMedia.
            if (_mediaLength < 0)
            {
                _mediaLength = player.Length;
                SetMediaLength(_mediaLength);
            }
            uiView.OnPlayBegin();
        }
        void SetMediaLength(long mediaLength)
        {
            // Milliseconds become a TimeSpan for formatting; for example, 125000 ms is 2 minutes 5
            // seconds.
            var time = TimeSpan.FromMilliseconds(mediaLength);
            var mediaLengthText = time.ToPlayerString();
            uiView.totalTimeLabel.text = mediaLengthText;
        }
        void OnPlayerPaused()
        {
            uiView.SetPauseState();
        }
        public void OnPlayerTimeChanged(long time)
        {
            // Skips forward updates that come less than 400 ms after the last handled one.
            // Backward jumps always pass. For example, after 1000, a value of 1300 is skipped and
            // 1450 is handled.
            if (time >= _lastTime && (time - _lastTime) < 400)
            {
                return;
            }
            // Times at or above int.MaxValue are dropped before they reach the reward tracker or
            // the label.
            if (time >= int.MaxValue)
            {
                return;
            }
            var timeSpan = TimeSpan.FromMilliseconds(time);
            rewardMed.UpdateTime(time);
            uiView.SetPassetTimeText(timeSpan);
            _lastTime = time;
        }
        public void OnPlayerPositionChanged(float position)
        {
            if (uiView)
            {
                // Marks the slider change as made by code, so OnPositionSliderValueChanged does
                // not seek back to it.
                blockProgressChange = true;
                uiView.progressView.value = position;
            }
        }
        public void DestroyScene()
        {
            // Stops playback if it is running, destroys the UI view, then clears the scene,
            // player, view and download panel references.
            if (player != null)
            {
                if (player.IsPlaying)
                {
                    player.Stop();
                }
                player = null;
            }
            uiView.DestroyView();
            sceneDm = null;
            player = null;
            uiView = null;
            videoDownMed = null;
        }

        public void SetVolume(float val)
        {
            player.Volume = val;
        }

        public UniversalMediaPlayer GetPlayer()
        {
            return player;
        }
    }
}
