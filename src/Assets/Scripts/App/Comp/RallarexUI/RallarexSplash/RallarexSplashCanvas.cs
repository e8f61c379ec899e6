/*
 * Drives a splash canvas through the states Invisible, Showing, Visible, Hiding and Destroyed.
 * Show fades the main group in once the component has started, then runs a one-shot callback. Hide
 * fades the group out, either at once or after a delay counted down in Update, and then destroys
 * the GameObject. A progress view and ground decorations (two trees and the ground) are shown and
 * hidden separately, and for a while after being shown Update eases the decorations toward the
 * zero anchored position. If the object is destroyed before the callback has run, an error is
 * logged.
 */
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Common.FenbetoMvc.Core;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.App.Comp.SceneComp;
using UniRx;

namespace Assets.Scripts.App.Comp.RallarexUI.RallarexSplash
{
    public class RallarexSplashCanvas : SmObservableTriggerBase, IMedView, IViewNode
    {
        public enum SplashState
        {
            Invisible, Showing, Visible, Hiding, Destroyed
        }

        public float showAnimDuration = 0.4f;
        public Text titleLabel;

        public RectTransform treeLeft;
        public RectTransform treeRight;
        public RectTransform ground;
        public RectTransform progressImgHolderRect;
        public GameObject progressHolder;
        public Image progressImage;

        /// <summary>
        /// One-shot callback run when the show fade finishes. It is cleared after use, a non-null
        /// value at destroy time triggers the error log, and its Boolean result is never read.
        /// </summary>
        public Func<Boolean> initialCompleteActionRef;
        /// <summary>
        /// Seconds left before a delayed hide; 0 means no hide is pending.
        /// </summary>
        private Single hideWaitTime;
        /// <summary>
        /// Seconds left of the per-frame easing of the trees and ground in Update.
        /// </summary>
        private Single backgroundAnimTime;

        Vector2 zeroVector;

        public CanvasGroup bgCanvasGroup;
        public CanvasGroup mainCanvasGroup;
        public SplashState currState = SplashState.Invisible;

        private void SplashInitialAnimCompletedAct()
        {
            currState = SplashState.Visible;
            if (initialCompleteActionRef != null)
            {
                initialCompleteActionRef();
                initialCompleteActionRef = null;
            }
        }
        private void SplashEndAnimCompletedAct()
        {
            currState = SplashState.Destroyed;
            GameObject.Destroy(gameObject);
        }
        public void Show(Func<Boolean> initialCompleteActionRef, Boolean animate)
        {
            // The work is deferred through CallAfterStart. With animate false, the state jumps to
            // Visible and the callback runs as soon as the deferred work executes.
            CallAfterStart(
                  () =>
                  {
                      currState = SplashState.Showing;
                      this.initialCompleteActionRef = initialCompleteActionRef;
                      hideWaitTime = 0;
                      if (animate)
                      {
                          mainCanvasGroup.alpha = 0;
                          // A 0.2 s fade from 0 to 1. The Visible state and the callback both wait
                          // for it to complete.
                          mainCanvasGroup.DOFade(1, 0.2f).OnComplete(
                                 () =>
                                 {
                                     SplashInitialAnimCompletedAct();
                                 });
                      }
                      else
                      {
                          mainCanvasGroup.alpha = 1;
                          SplashInitialAnimCompletedAct();
                      }
                  });
        }



        public void HideProgressView(Boolean animate)
        {
            // With animate false nothing happens, and the progress view stays as it is.
            if (animate)
            {
                var pcg = progressHolder.GetComponent<CanvasGroup>();
                pcg.DOFade(0, 0.7f).OnComplete(() =>
                {
                    progressHolder.SetActive(false);
                });
                HideGroundItemAnims();
            }
        }
        /// <summary>
        /// Tweens the decorations to zero over 1 s, then deactivates them.
        /// </summary>
        private void HideGroundItemAnims()
        {
            treeLeft.DOAnchorPos(zeroVector, 1f);
            treeRight.DOAnchorPos(zeroVector, 1f);
            ground.DOAnchorPos(zeroVector, 1f).OnComplete(() =>
            {

                treeLeft.gameObject.SetActive(false);
                treeRight.gameObject.SetActive(false);
                ground.gameObject.SetActive(false);
            });
        }

        private void CallAfterStart(Action act)
        {
            // The item handler does nothing and act is passed as the completion handler, so act
            // runs once, when the start observable completes.
            StartAsObservable().Subscribe(x => { }, act);
        }

        private void Update()
        {
            // Delayed-hide countdown. For example, Hide(1.5f) sets 1.5; once enough frame time has
            // passed the value reaches 0 or below, is reset to 0, and HideAction starts the
            // fade-out.
            if (hideWaitTime > 0)
            {
                hideWaitTime -= Time.deltaTime;
                if (hideWaitTime <= 0)
                {
                    hideWaitTime = 0;
                    HideAction();
                }
            }
            if (backgroundAnimTime > 0f)
            {
                backgroundAnimTime -= Time.deltaTime;
                // Lerp with t = deltaTime moves each item that fraction of its remaining distance
                // every frame, about 1.7 % per frame at 60 fps. Over the 3 s window the items
                // approach zero without exactly reaching it.
                var f = Time.deltaTime;
                treeLeft.anchoredPosition = Vector2.Lerp(treeLeft.anchoredPosition, zeroVector, f);
                treeRight.anchoredPosition = Vector2.Lerp(treeRight.anchoredPosition, zeroVector, f);
                ground.anchoredPosition = Vector2.Lerp(ground.anchoredPosition, zeroVector, f);
            }
        }

        private void ShowGroundItemAnims()
        {
            treeLeft.gameObject.SetActive(true);
            treeRight.gameObject.SetActive(true);
            ground.gameObject.SetActive(true);
            backgroundAnimTime = 3f;
        }
        public void Hide(float delay = 0)
        {
            // The state becomes Hiding immediately, even when the fade itself is delayed.
            currState = SplashState.Hiding;
            // A delay of exactly 0 fades out at once; otherwise Update counts the delay down.
            if (delay == 0)
            {
                HideAction();
            }
            else
            {
                hideWaitTime = delay;
            }
        }

        private void HideAction()
        {
            // A 0.4 s fade-out, after which the state becomes Destroyed and the GameObject is
            // destroyed.
            mainCanvasGroup.DOFade(0, 0.4f).OnComplete(
                 () =>
                 {
                     SplashEndAnimCompletedAct();
                 });
        }

        public Boolean ViewReady()
        {
            return true;
        }

        public void ShowProgressView(Boolean showTitle = false)
        {
            CallAfterStart(() =>
            {
                // The progress image holder sits at y = 10 when the title is shown and at y = 23
                // without it.
                var pos = progressImgHolderRect.anchoredPosition;
                if (showTitle)
                {
                    pos.y = 10f;
                    titleLabel.gameObject.SetActive(true);
                }
                else
                {
                    pos.y = 23f;
                    titleLabel.gameObject.SetActive(false);
                }
                progressImgHolderRect.anchoredPosition = pos;

                // The holder starts transparent, is activated and fades to full opacity over 0.7
                // s. The decorations are then activated and eased in for 3 s.
                var cg = progressHolder.GetComponent<CanvasGroup>();
                cg.alpha = 0;
                progressHolder.SetActive(true);
                cg.DOFade(1, 0.7f);

                ShowGroundItemAnims();
            });
        }

        protected override void RaiseOnStart()
        {

            zeroVector = Vector2.zero;
            hideWaitTime = 0f;
        }

        protected override void RaiseOnAwake()
        {
            currState = SplashState.Invisible;
        }

        /// <summary>
        /// Runs on destruction and logs when the callback is still pending, that is, when the
        /// object is destroyed before the show fade finished.
        /// </summary>
        protected override void RaiseOnCompletedOnDestroy()
        {
            if (initialCompleteActionRef != null)
            {
                UnityEngine.Debug.LogError("action ref cagirilmadan destroy ediliyor  - state : " + currState);
            }
        }
    }
}
