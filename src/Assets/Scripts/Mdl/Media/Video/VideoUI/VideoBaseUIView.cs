/*
 * Shared base for the video player's overlay controls. It holds the labels, buttons and progress
 * bar, and runs an auto-hide countdown that subclasses drive through ShowView and HideView.
 * Subclasses call BaseAwake from Awake and BaseStart from Start, and BaseStart wires the cover
 * layers, the download button and the settings button. Each frame, Update tracks touch or mouse
 * activity. While allowAutoHide is set, no touch is held and the progress bar isn't pressed,
 * Update counts hideWaitTime down and calls HideView when it reaches zero. Playback code keeps the
 * overlay in step through VideoWillBegin, OnSceneMediaSet, PlayerIsPreparing and PlayerPrepared,
 * SetPauseState and OnPlayBegin, and SetPassetTimeText.
 */
using Assets.Scripts.App.Comp.AlcUI.UIButtons;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Mdl.Lms.lmsComp;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video.Core;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Lms.Dm;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using App;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Games.Common.GameScoreView;
using DG.Tweening;
using UnityEngine.Events;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI
{
    public class VideoBaseUIView : MonoBehaviour
    {
        public RectTransform trRect;
        public UnityEngine.UI.CanvasScaler canvasScaler;
        /// <summary>
        /// Seconds left before auto-hide. Update only counts it down while it is above zero, so
        /// zero or less means no hide is pending.
        /// </summary>
        public float hideWaitTime;
        /// <summary>
        /// When set, an overriding HideView can refuse to hide a visible overlay. SetPauseState
        /// sets it; OnPlayBegin and DestroyView clear it.
        /// </summary>
        public bool lockHide;
        public bool viewVisible;

        public VideoProgressView progressView;

        public Text titleLabel;
        public Text passedTimeLabel;
        public Text totalTimeLabel;
        public Button backButton;
        public Button downloadButton;
        public Button nextButton;
        public Button prevButton;
        public ToggleButton playPauseButton;
        public Button coverLayer;
        public Button frontCoverLayer;
        /// <summary>
        /// While true, FrontLayerClick does nothing, so a tap on the front cover does not reopen
        /// the controls.
        /// </summary>
        public bool uiLocked;
        /// <summary>
        /// Duration in seconds shared by the subclasses' show and hide tweens.
        /// </summary>
        public const float tweenDuration = 0.7f;


        public MimetoVideoSettingsPopup settingsPopup;
        public Button settingsBtn;


        public FenbetoCanvasRect smCR;


        public MimetoCircleLoading circleLoading ;
        /// <summary>
        /// Falls back to 1 when no FenbetoCanvasRect is assigned, so callers can always multiply by it.
        /// </summary>
        protected float xScale
        {
            get {
                if (smCR)
                {
                    return smCR.xScale;
                }
                return 1;
            }
        }
        /// <summary>
        /// Update skips the countdown while this is false; the PC view clears it in regional mode.
        /// </summary>
        public bool allowAutoHide = true;
        protected void BaseAwake()
        {
            viewVisible = true;
        }

        protected void BaseStart()
        {
            // Initial texts. The total is overwritten by OnSceneMediaSet when the scene supplies a
            // usable duration.
            passedTimeLabel.text = "00:00";
            totalTimeLabel.text = "1:23:00";

            if (coverLayer)
            {
                // The back layer toggles the overlay, while the front layer can only reopen it;
                // see the two click handlers.
                coverLayer.onClick.AddListener(() => { BackLayerClick(); });
            }
            if (frontCoverLayer)
            {
                frontCoverLayer.onClick.AddListener(() => { FrontLayerClick(); });
            }

            downloadButton.onClick.AddListener(() =>
            {
                Debug.Log("download panel med .............................");
               
           
                // The provider is looked up in the scene on every click, so one must exist at that
                // moment.
                FindObjectOfType<Assets.Scripts.Mdl.Lms.lmsComp.LmsSharedAssetsProvider>().videoDownMed.ShowView();

                 
            });

            if (settingsBtn)
            {
                settingsBtn.onClick.AddListener(() =>
                {
                    OpenVideoSettingsPanel();
                });
            }
        }


        void OpenVideoSettingsPanel()
        {
            Debug.Log("settings panel aciliyor ... ... ... ... ... ..");
            settingsPopup.Show(true);
        }



        /// <summary>
        /// Hides the nav buttons without a tween, then uses the "duration" scene parameter as the
        /// total time, but only when it starts with "00". Replace strips every "00:", so "00:04:30"
        /// becomes "04:30". Other values leave the label unchanged.
        /// </summary>
        public void OnSceneMediaSet(SceneResDm sceneDm, MimetoVideoModelBase mimetoDm)
        {
            HideNavButtons(false);
            if (sceneDm.sceneParams != null)
            {
                string videoDuration = sceneDm.sceneParams.GetStringValue("duration");
                if (!String.IsNullOrEmpty(videoDuration))
                {
                    if (videoDuration.StartsWith("00"))
                    {
                        videoDuration = videoDuration.Replace("00:", "");
                        totalTimeLabel.text = videoDuration;
                    }
                }
            }
        }

        /// <summary>
        /// Only reopens the overlay; a visible overlay is not hidden from here.
        /// </summary>
        protected virtual void FrontLayerClick()
        {
            if (uiLocked)
            {
                return;
            }
            if (!viewVisible)
            {
                ShowView();
            }
        }

        /// <summary>
        /// Toggles visibility. It is ignored while the progress bar reports a press in progress.
        /// </summary>
        protected virtual void BackLayerClick()
        {
            if (progressView  && progressView._isDown)
            {
                return ;
            }
            if (viewVisible)
            {
                HideView();
            }
            else
            {
                ShowView() ;
            }
        }


        /// <summary>
        /// Only sets the countdown, and Update does the hiding. A later call replaces the remaining
        /// time instead of adding to it.
        /// </summary>
        public void StartDelayedHideAction(float delay = 2f)
        {
            hideWaitTime = delay;
        }
        private Vector3 lastMousePosition = Vector3.zero;
        private void Update()
        {
            // On touch devices only isTouching is tracked. One finger follows its Began and Ended
            // phases, two fingers count as touching, and any other count clears the flag.
            if (!AlcConfig.isPc)
            {
                int touchCount = UnityEngine.Input.touches.Length;
                if (touchCount == 1)
                {
                    Touch touch1 = Input.touches[0];
                    switch (touch1.phase)
                    {
                        case UnityEngine.TouchPhase.Canceled:
                            break;
                        case UnityEngine.TouchPhase.Began:
                            isTouching = true;
                            break;
                        case UnityEngine.TouchPhase.Ended:

                            isTouching = false;
                            break;
                        default :
                            break;

                    }
                }
                else if (touchCount == 2)
                {
                    isTouching = true;
                }else if (isTouching) {
                    isTouching = false;
                }
                
            }
            else
            {
                // Movement is measured in screen pixels since the previous frame. Over 10 reopens
                // a hidden overlay. Over 5 on a visible overlay raises the countdown to 2 s if
                // less is left. For example, a 7 px move with 0.5 s left sets it to 2 s, while the
                // same move on a hidden overlay does nothing.
                Vector3 screenPos = UnityEngine.Input.mousePosition;

                float movedMousePower = (screenPos - lastMousePosition).magnitude;
                if (movedMousePower > 5 )
                {
                    if (!viewVisible && movedMousePower > 10  )
                    {
                        ShowView();
                    }
                    else if (viewVisible && hideWaitTime < 2  )
                    {
                        hideWaitTime = 2;
                    }
                }

                // Stored every frame, so the threshold applies to per-frame movement, not
                // accumulated movement.
                lastMousePosition = screenPos;
            }

            // The countdown pauses while a finger is down or the bar is pressed, and then resumes
            // from the time that was left.
            if (allowAutoHide && !isTouching && !progressView._isDown)
            {
                if (hideWaitTime > 0)
                {
                    hideWaitTime -= Time.deltaTime;
                    // Fires HideView once. After that the value stays at or below zero until
                    // something sets it again.
                    if (hideWaitTime <= 0)
                    {
                        HideView();
                    }
                }
            }
        }

        private bool isTouching = false;

        public void PlayerIsPreparing() {
            if (circleLoading) {
                circleLoading.ShowView();
            }
        }

        public void PlayerPrepared() {
            if (circleLoading)
            {
                circleLoading.HideView();
            }
        }

        /// <summary>
        /// The base versions only flip viewVisible. Overrides add the animation and must keep
        /// viewVisible in step, because Update, the click handlers and SetPassetTimeText read it.
        /// </summary>
        public virtual void ShowView(bool showNavButtons = true)
        {

            viewVisible = true;
        }

        public virtual void HideView()
        {
            viewVisible = false;
        }

        public void SetSize(Vector2 newSize)
        {
            // Divides by the canvas scale factor to get unscaled rect units. For example, 800x450
            // with scaleFactor 0.8 gives a sizeDelta of 1000x562.5.
            Vector2 adjNewSize = newSize * (1 / canvasScaler.scaleFactor);
            trRect.sizeDelta = adjNewSize;
        }

        /// <summary>
        /// Shows the overlay without nav buttons, then refreshes next/prev visibility and the
        /// title.
        /// </summary>
        public void VideoWillBegin(LmsContentNode lmsContent)
        {
            ShowView(false);

            UpdateNavButtonsStatus();

            if (titleLabel)
            {
                titleLabel.text = lmsContent.title;
            }

        }

        /// <summary>
        /// Uses the current content's position in the flattened content list: next is hidden on the
        /// last item and prev on the first. If the current content is absent, IndexOf gives -1,
        /// which hides prev and shows next whenever the list is non-empty. It does nothing when
        /// LmsDataService.ins is null.
        /// </summary>
        protected void UpdateNavButtonsStatus()
        {
            if (LmsDataService.ins != null)
            {
                List<LmsContentNode> linearConetList = LmsDataService.ins.treeDm.linearContentList;
                int count = linearConetList.Count;
                int currentIndex = linearConetList.IndexOf(LmsDataService.ins.currContent);
                var chapterIndex = LmsDataService.ins.currChapter;
                if (currentIndex + 1 >= count)
                {
                    nextButton.gameObject.SetActive(false);
                }
                else
                {
                    nextButton.gameObject.SetActive(true);
                }

                if (currentIndex < 1)
                {
                    prevButton.gameObject.SetActive(false);
                }
                else
                {
                    prevButton.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Puts the toggle into its true state and sets lockHide, so the mobile HideView keeps a
        /// visible overlay up.
        /// </summary>
        public void SetPauseState()
        {
            playPauseButton.SetState(true);
            lockHide = true;
            StopCoroutine("DelayedHideUI");
        }

        /// <summary>
        /// Reverses SetPauseState and also hides the loading indicator.
        /// </summary>
        public void OnPlayBegin()
        {
            playPauseButton.SetState(false);
            lockHide = false;
            if (circleLoading) {
                circleLoading.HideView();
            }
        }

        /// <summary>
        /// Formats as MM:SS under an hour and HH:MM:SS otherwise; 4 m 2 s gives "04:02" and 1 h 5 m
        /// 9 s gives "01:05:09". Updates are skipped while the overlay is hidden, so the label
        /// keeps its old value until the next call after ShowView.
        /// </summary>
        public void SetPassetTimeText(TimeSpan length)
        {
            if(viewVisible)
            {
                string strtime = null;
                if (length.Hours == 0)
                {
                    strtime = string.Format("{0:D2}:{1:D2}", length.Minutes, length.Seconds);
                }
                else
                {
                    strtime = string.Format("{0:D2}:{1:D2}:{2:D2}", length.Hours, length.Minutes, length.Seconds);
                }
             

                passedTimeLabel.text = strtime;
            }
        }

        public virtual void ShowNavButtons(bool useTween = true) { } 
        public virtual void HideNavButtons(bool useTween = true) { }

        /// <summary>
        /// Defaults to transparent black. No colour chosen below has zero alpha, so the first call
        /// always applies a tint.
        /// </summary>
        Color currentThemeColor;
        /// <summary>
        /// Tints every Outline under this view, inactive ones included. Known sources get their own
        /// colour at alpha 0.35, and other sources get opaque white. Outlines are only searched
        /// again when the colour changes.
        /// </summary>
        public virtual void ChangeThemaBySource(VideoSource videoType)
        {
            Color themeColor = Color.white;
            float alphaVal = 0.35f;
            switch (videoType)
            {
                case VideoSource.Youtube:
                    themeColor = new Color(1, 0, 0, alphaVal);
                    break;
                case VideoSource.LocalDisc:
                    themeColor = new Color(62 / 255f, 137 / 255f, 21 / 255f, alphaVal);
                    break;
                case VideoSource.RemoteServer:
                    themeColor = new Color(19 / 255f, 56 / 256f, 21 / 255f, alphaVal);
                    break;
            }

            if(currentThemeColor != themeColor) {
                currentThemeColor = themeColor;
                Outline[] outlines = transform.GetComponentsInChildren<Outline>(true);
                if(outlines != null && outlines.Length > 0) {
                    foreach (var outLine in outlines)
                    {
                        outLine.effectColor = themeColor;
                    }
                }
            }
        }
        /// <summary>
        /// Seconds passed to StartDelayedHideAction after a show. The field is static and writable,
        /// so changing it affects every view.
        /// </summary>
        public static float WAIT_DURATION = 3f;
        /// <summary>
        /// Here it only clears lockHide.
        /// </summary>
        public virtual void DestroyView() {
            lockHide = false;
        }
    }

}
