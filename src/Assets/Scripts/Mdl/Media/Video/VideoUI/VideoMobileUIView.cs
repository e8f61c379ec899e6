/*
 * Mobile video overlay. ShowView and HideView animate the header height, the bottom bar and the
 * nav-button body, and switch the front cover layer that catches taps while the controls are
 * hidden. The lock button hides the controls and sets uiLocked, which stops FrontLayerClick from
 * reopening them, and shows a fading unlock button; unlocking reverses all of this. Portrait and
 * landscape animate the bottom bar differently. SwitchToLandSpace and SwitchToPotrait adjust the
 * scale and the visible controls for each orientation.
 */
using Assets.Scripts.Common.Utils;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI
{
    public class VideoMobileUIView : VideoBaseUIView
    {
        public GameObject headerView;
        public GameObject bodyView;
        public GameObject bottomView;
        /// <summary>
        /// The header height that ShowView restores. Awake replaces it with the header's laid-out
        /// height when that height is positive.
        /// </summary>
        private float headerHeight = 90;

        public bool potraitModeOn {
            get {
                return MimetoLayoutManager.isPotrait;
            }
        }


        public UnityEngine.UI.Button lockButton;
        public UnityEngine.UI.Button unlockButton;

        void Awake()
        {
            var rectTr = headerView.GetComponent<RectTransform>();
            if (rectTr.rect.size.y > 0)
            {
                headerHeight = rectTr.rect.size.y;
            }
            BaseAwake();
        }

        void Start()
        {
            lockButton.onClick.AddListener(() =>
            {
                LockBtnClick();
            });
            unlockButton.onClick.AddListener(() =>
            {
                UnlockBtnClick();
            });
            BaseStart();
        }

        void LockBtnClick()
        {
            if (!uiLocked)
            {
                uiLocked = true;
                // With the countdown at zero, Update won't run a HideView of its own later.
                hideWaitTime = 0;
                HideView();
                CanvasGroup cg =  unlockButton.GetComponent<CanvasGroup>();
                cg.DOKill();
                unlockButton.gameObject.SetActive(true);
                // The button fades in fully, then settles at 0.6 opacity over 2.4 s. DOKill first
                // cancels an unlock fade whose completion would otherwise deactivate the button.
                cg.DOFade(1, 0.4f)
                    .OnComplete(() =>
                    {
                        cg.DOFade(0.6f, 2.4f);
                    });
            }
        }

        void UnlockBtnClick()
        {
            if (uiLocked)
            {
                uiLocked = false;
                hideWaitTime = 0;
                // ShowView also restarts the auto-hide countdown.
                ShowView();
                CanvasGroup cg = unlockButton.GetComponent<CanvasGroup>();
                cg.DOKill();
                // The button is deactivated only once the fade-out finishes.
                cg.DOFade(0, 0.4f)
                    .OnComplete(() =>
                    {
                        unlockButton.gameObject.SetActive(false);
                    });
            }
        }


        /// <summary>
        /// Holds the running body fade. Show and hide kill it first, so a pending hide's completion
        /// cannot deactivate the body after it has been shown again.
        /// </summary>
        Tweener navButtonsTween;
        /// <summary>
        /// Grows the header back to headerHeight, brings the bottom bar back, restarts the
        /// countdown with WAIT_DURATION and turns off the front cover layer.
        /// </summary>
        public override void ShowView(bool showNavButtons = true)
        {
            if (showNavButtons)
            {
                ShowNavButtons(true);
            }
            ShowBottomView();


            var headerRectTr = headerView.GetComponent<RectTransform>();

            var sizeDelta = headerRectTr.sizeDelta;

            sizeDelta.y = headerHeight;
            headerRectTr.DOSizeDelta(sizeDelta, tweenDuration);

            viewVisible = true;

            StartDelayedHideAction(WAIT_DURATION);
            frontCoverLayer.gameObject.SetActive(false);
        }

        public override void ShowNavButtons(bool useTween = true) {
            base.ShowNavButtons( useTween);
            // Play/pause stays hidden while the loading indicator is visible.
            if (circleLoading  && circleLoading.isVisible)
            {
                playPauseButton.gameObject.SetActive(false);
            } else {
                playPauseButton.gameObject.SetActive(true);
            }
            
            
            if (navButtonsTween != null && navButtonsTween.IsActive()) {
                navButtonsTween.Kill();
            }
            bodyView.SetActive(true);
            // Without a tween the body is activated but its CanvasGroup alpha is left unchanged.
            if (useTween)
            {
                CanvasGroup cg = bodyView.GetComponent<CanvasGroup>();

                navButtonsTween = cg.DOFade(1, tweenDuration);
            }
        }

        public override void HideNavButtons(bool useTween = true) {
            base.HideNavButtons(useTween);
            
            if (navButtonsTween != null && navButtonsTween.IsActive()) {
                navButtonsTween.Kill();
            }
            if (useTween)
            {
                CanvasGroup cg = bodyView.GetComponent<CanvasGroup>();

                navButtonsTween = cg.DOFade(0, tweenDuration);
                navButtonsTween.onComplete = () =>
                {
                    bodyView.SetActive(false);
                };
                
            } else
            {
                bodyView.SetActive(false);
            }
        }

        public override void HideView()
        {
            // A visible overlay stays up while lockHide is set by SetPauseState.
            if (viewVisible && lockHide)
            {
                return;
            }

            HideNavButtons(true);

            HideBottomView();


            var headerRectTr = headerView.GetComponent<RectTransform>();

            var sizeDelta = headerRectTr.sizeDelta;

            // The header collapses to zero height instead of being deactivated.
            sizeDelta.y = 0;
            headerRectTr.DOSizeDelta(sizeDelta, tweenDuration);



            // Enabling the front cover routes the next tap to FrontLayerClick.
            frontCoverLayer.gameObject.SetActive(true);




            viewVisible = false;
        }

        void ShowBottomView()
        {
            var rectTr = bottomView.GetComponent<RectTransform>();
            var cg = bottomView.GetComponent<CanvasGroup>();
            // Portrait keeps the bar in place and fades it. Landscape keeps it opaque and slides
            // it: down by its own height to hide, and back to y = 0 to show.
            if (potraitModeOn)
            {
                rectTr.anchoredPosition = new Vector2(0, 0);
                cg.DOFade(1, 1f);
            }
            else
            {
                cg.alpha = 1;
                rectTr.DOAnchorPosY(0, tweenDuration);
            }

        }

        void HideBottomView()
        {
            var rectTr = bottomView.GetComponent<RectTransform>();
            var cg = bottomView.GetComponent<CanvasGroup>();
            if (potraitModeOn)
            {
                cg.DOFade(0, 1f);
                rectTr.anchoredPosition = new Vector2(0,0);
            }
            else {
                cg.alpha = 1;
                rectTr.DOAnchorPosY(-rectTr.rect.height, tweenDuration);
            }
            
        }
        public void SwitchToLandSpace()
        {
            lockButton.gameObject.SetActive(true);
            titleLabel.gameObject.SetActive(true);
            // The scale factor also feeds the conversion in SetSize.
            canvasScaler.scaleFactor = 1;
            // Rotating reopens hidden controls unless the user has locked them.
            if (!viewVisible && !uiLocked) {
                ShowView();
            }
        }


        public void SwitchToPotrait()
        {
            lockButton.gameObject.SetActive(false);
            titleLabel.gameObject.SetActive(false);
            // At 0.8, a SetSize of 800 wide becomes 1000 units.
            canvasScaler.scaleFactor = 0.8f;
            if (!viewVisible && !uiLocked) {
                ShowView();
            }
        }
    }
}
