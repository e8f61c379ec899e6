/*
 * Animates one text message through show, hold and hide phases described by a GmTextNotifierVm.
 * InitView sets the durations and the hold time, and the show tween begins when StartAsObservable
 * emits. Update counts the hold time down only while the view is visible and no show or hide tween
 * is running. When the hide phase ends, the model's onEnd runs and then onComplete, which the
 * manager uses to show the next message. DestroyView stops the tracked tweens and clears the model
 * and callbacks.
 */
using System;
using Assets.Scripts.Common.CommonComps.MiscComps;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameComps.GmTextNotifier
{
    public class GmTextNotifierView : SmObservableTriggerBase
    {
        public RectTransform rectTr;
        public CanvasGroup cg;
        public Text targetLabel;

        public GmTextNotifierVm model;

        public bool isVisible { get; private set; }

        private bool isShowTweenPlaying;
        private bool isHideTweenPlaying;

        private DG.Tweening.Tweener hideTween;
        private DG.Tweening.Tweener showTween;
        private DG.Tweening.Tweener waitTween;

        /// <summary>
        /// -1 until InitView sets it; it then holds the hold time left after the show and hide
        /// durations.
        /// </summary>
        float lifeTime = -1f;
        float tweenShowDuration = 0.4f;
        float tweenHideDuration = 0.3f;

        public Action onComplete;

        public void InitView(GmTextNotifierVm model)
        {
            this.model = model;

            // NoAnim forces a zero duration on the passed model so that phase does not eat into
            // the hold time.
            if (model.showAnimType == GmtAnimType.NoAnim)
            {
                model.showDuration = 0f;
            }

            if (model.hideAnimType == GmtAnimType.NoAnim)
            {
                model.hideDuration = 0f;
            }

            tweenShowDuration = model.showDuration;
            tweenHideDuration = model.hideDuration;

            // Example: a duration of 3 with show 0.4 and hide 0.3 gives a 2.3 s hold. A duration
            // shorter than both animations together gives 0, so the message hides right after it
            // is shown.
            lifeTime = model.duration - tweenShowDuration -
                       tweenHideDuration;
            if (lifeTime < 0f)
            {
                lifeTime = 0f;
            }

            isVisible = true;
            // Set now so Update does not start counting before the show tween has begun.
            isShowTweenPlaying = true;

            // BeginShowAnimation runs when StartAsObservable emits, not immediately.
            StartAsObservable().Subscribe(x => { BeginShowAnimation(); }, () => { });
        }

        private void BeginShowAnimation()
        {
            // onStart is cleared after it runs, so it fires once per model.
            if (model.onStart != null)
            {
                model.onStart();
                model.onStart = null;
            }

            targetLabel.text = model.text;
            // NoAnim creates no tween, so OnShowAnimCompleted runs straight away.
            if (model.showAnimType == GmtAnimType.Fade)
            {
                cg.alpha = 0;
                showTween = cg.DOFade(1f, tweenShowDuration);
            }
            else if (model.showAnimType == GmtAnimType.Scale)
            {
                rectTr.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                showTween = rectTr.DOScale(1f, tweenShowDuration).SetEase(Ease.OutBack);
            }
            else if (model.showAnimType == GmtAnimType.FadeAndScale)
            {
                // The view shrinks from 1.8 to 1 while fading in. Only the fade is kept as
                // showTween, so the fade's end marks the end of the show.
                cg.alpha = 0;
                rectTr.localScale = new Vector3(1.8f, 1.8f, 1.8f);
                rectTr.DOScale(1f, tweenShowDuration);
                showTween = cg.DOFade(1f, tweenShowDuration);
            }

            if (showTween != null)
            {
                showTween.OnComplete(delegate { OnShowAnimCompleted(); });
            }
            else
            {
                OnShowAnimCompleted();
            }
        }

        private void OnShowAnimCompleted()
        {
            isShowTweenPlaying = false;
            // Same formula as lifeTime, so the waiting animation spans the hold phase.
            var totalWaitingDuration = model.duration - tweenShowDuration - tweenHideDuration;


            if (model.waitingAnimType == GmtWaitingAnimType.ShakeRotation)
            {
                waitTween = rectTr.DOShakeRotation(totalWaitingDuration, 33f, 7, 10f, true);
            }
            else if (model.waitingAnimType == GmtWaitingAnimType.ShakeScale)
            {
                waitTween = rectTr.DOShakeScale(totalWaitingDuration, 0.1f, 1, 90f);
                rectTr.DOPunchRotation(new Vector3(0f, 0f, 5f), totalWaitingDuration, 5, 1f);
            }
        }

        private void Update()
        {
            // Nothing counts down while the view is hidden or while either tween runs, so the hold
            // starts only once the show tween completes.
            if (isVisible == false || isShowTweenPlaying || isHideTweenPlaying)
            {
                return;
            }

            lifeTime -= Time.deltaTime;
            // BeginHideAnimation sets isHideTweenPlaying, so the early return above prevents it
            // from being called again.
            if (lifeTime < 0f)
            {
                BeginHideAnimation();
            }
        }

        private void BeginHideAnimation()
        {
            isHideTweenPlaying = true;
            if (model.hideAnimType == GmtAnimType.Scale)
            {
                hideTween = rectTr.DOScale(0f, tweenHideDuration).SetEase(Ease.InBack);
            }
            else if (model.hideAnimType == GmtAnimType.Fade)
            {
                hideTween = cg.DOFade(0f, tweenHideDuration);
            }
            else if (model.hideAnimType == GmtAnimType.FadeAndScale)
            {
                // As with the show, only the fade is tracked as hideTween.
                hideTween = cg.DOFade(0f, tweenHideDuration);
                rectTr.DOScale(0f, tweenHideDuration).SetEase(Ease.InBack);
            }

            if (hideTween != null)
            {
                hideTween.OnComplete(delegate { OnHideTweenEnd(); });
            }
            else
            {
                OnHideTweenEnd();
            }
        }

        private void OnHideTweenEnd()
        {
            // onEnd runs before onComplete, so the model's callback fires before the manager moves
            // on to the next message.
            if (model.onEnd != null)
            {
                model.onEnd();
                model.onEnd = null;
            }

            isHideTweenPlaying = false;
            isVisible = false;

            if (onComplete != null)
            {
                onComplete();
            }
        }

        public void DestroyView()
        {
            // The show tween is killed where it stands. The hide tween is killed with complete set
            // to true, which jumps it to its end and, through its OnComplete, runs OnHideTweenEnd
            // with the model's onEnd and onComplete.
            if (isVisible)
            {
                if (isShowTweenPlaying)
                {
                    showTween.Kill();
                }

                if (isHideTweenPlaying)
                {
                    hideTween.Kill(true);
                }

                isVisible = false;
            }

            hideTween = null;
            showTween = null;
            model = null;
            onComplete = null;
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
