/*
 * Plays a page's intro video and shows a cover image whenever the video is not playing. On init it
 * refreshes whether the video file exists locally, loads the cover sprite, and subscribes to the
 * player's error, end, pause and playing events. When the page is ready, it either plays the local
 * file or starts a download. The download callbacks then start playback, or show the cover and
 * complete the activity. Pause and playing events are passed to the EbNavUI instance so the
 * navigation bar follows playback.
 */
using Lms.Elifba.EbIntro;
using UMP;
using UnityEngine;
using UnityEngine.UI;
using Event = UMP.Event;

namespace Lms.Elifba.EbPageViews {
    public class EbIntroPageView : EbBaseDmPageView<EbIntroPageModel>,IEbNavUIListenerView {
        public UniversalMediaPlayer mediaPlayer;
        public ARVideoCanvasHelper videoCanvasHelper;
        public EbVideoDownloaderView downloader;
        public Image coverImg;

        private Sprite coverSprite;

        public override void InitPageView(EbPageBaseModel model) {
            base.InitPageView(model);
            // Runs before OnPageReady checks existOnLocal to choose between playing and
            // downloading.
            this.model.videoModel.localFileInfo.UpdateExistance();
            coverSprite = EbAssetProvider.current.LoadContentAsset<Sprite>("intro_cover");

            if (coverSprite != null && coverSprite != null) {
                coverImg.sprite = coverSprite;
            }
            
            videoCanvasHelper.SetCamera(ElifbaPageManagerScene.instance.cameraRef);
            mediaPlayer.AddEncounteredErrorEvent(OnEncounteredErrorEvent);
            mediaPlayer.EventManager.PlayerEndReachedListener += OnVideoEnd;
            mediaPlayer.EventManager.PlayerPausedListener += OnVideoPaused;

            mediaPlayer.EventManager.PlayerPlayingListener += OnPlayBegin;
        }

        /// <summary>
        /// A playback error still completes the activity and leaves the cover visible, so the page
        /// does not depend on the video.
        /// </summary>
        void OnEncounteredErrorEvent() {
            Debug.Log("eb intro play error " + mediaPlayer.GetLastEventMsg());
            coverImg.gameObject.SetActive(true);
            ActivityCompletedAction();
        }

        void OnVideoPaused() {
            EbNavUI.instance.OnPlayEnd();
        }

        void OnPlayBegin() {
            coverImg.gameObject.SetActive(false);
            EbNavUI.instance.OnPlayBegin();
        }

        /// <summary>
        /// Pausing rather than stopping keeps the loaded media, so a later PlayAction can take its
        /// IsReady branch and only rewind to position 0.
        /// </summary>
        public void OnVideoEnd() {
            mediaPlayer.Pause();
            coverImg.gameObject.SetActive(true);
            ActivityCompletedAction();
            EbNavUI.instance.OnPlayEnd();
        }

        public override void DidShowTranSitionEnd() {
            base.DidShowTranSitionEnd();
        }

        protected override void OnPageReady() {
            // Returns while a download is running, so showing the page again does not start a
            // second download.
            if (downloader.onDownlading) return;

            if (model.videoModel.existOnLocal) {
                downloader.gameObject.SetActive(false);
                PlayAction();
            }else {

                if (!downloader.onDownlading) {
                    downloader.BeginDownload(model.videoModel);
                }
            }
        }

        public void OnDownloadError() {
            coverImg.gameObject.SetActive(true);
            ActivityCompletedAction();
        }

        public override void DidHideTranSitionEnd() {
            base.DidHideTranSitionEnd();

            if (mediaPlayer.IsPlaying) {
                mediaPlayer.Pause();
            }
            coverImg.gameObject.SetActive(true);
        }

        public void OnDownloadComplete() {
            PlayAction();
        }

        /// <summary>
        /// With media already ready, it only rewinds to the start. Otherwise it loads the path from
        /// the model. Both cases then call Play.
        /// </summary>
        void PlayAction() {
            if (mediaPlayer.IsReady) {
                mediaPlayer.Position = 0;
            } else {
                var path = model.GetVideoPath();
                mediaPlayer.Path = path;
            }

            mediaPlayer.Play();
        }

        /// <summary>
        /// UI play and pause requests are ignored while a download is running.
        /// </summary>
        public void UIPlayAction() {
            if(downloader != null && downloader.onDownlading) return;
            
            mediaPlayer.Play();
        }

        public void UIPauseAction() {
            if(downloader != null && downloader.onDownlading) return;
            // Pause is sent only to a player that has media ready and is playing.
            if (!mediaPlayer.IsReady) return;

            if (mediaPlayer.IsPlaying) {
                mediaPlayer.Pause();
            }
        }
    }
}
