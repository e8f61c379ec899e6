/*
 * Drives the animated message box: the parrotCG group fades in and a bubble grows to fit the text
 * and buttons. On show, boxState moves from Invisible through Showing to Visible; on hide it
 * becomes Hiding. The end of the hide sequence destroys the GameObject and sets isDestroyed, which
 * MessageBoxMed checks before reuse. Each Show method sets the alignment, starts the show
 * animation, configures btnsHolder and calls SetMessage, which sizes the bubble now and again two
 * frames later. Button clicks arrive through OnBtnClick and are forwarded to the stored clickAct.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.App.Comp.SceneComp;

namespace App.Comp
{
    public class MessageBoxView : SmObservableTriggerBase, IMedView, IViewNode
    {
        public Text textArea;
        public RectTransform bubbleSection;
        public RectTransform buttonsContainer;
        public RectTransform parrotRect;
        public RectTransform textRect;
        public RectTransform containerRect;
        public MessageBoxButtonsHolder btnsHolder;

        public CanvasGroup parrotCG;

        public MessageBoxState boxState = MessageBoxState.Invisible;

        public Sequence showAnimSeq;
        public Sequence hideAnimSeq;

        /// <summary>
        /// Replaced by each Show call; it is null for alerts without a handler and for info
        /// messages, so OnBtnClick then only hides on Ok.
        /// </summary>
        Action<int> clickAct;

        public float minBubbleHeight = 100;
        /// <summary>
        /// Handle of the running InfoMessageTimeout, kept so that a new show or a hide can stop it
        /// before it hides the box.
        /// </summary>
        Coroutine infoMsgCoroutine;
        internal bool isDestroyed;
        MessageBoxAlign aligment;

        public GameObject bgWall;
        public void ShowAlert(string message, Action<int> onClick = null)
        {
            aligment = MessageBoxAlign.MiddleCenter;
            PlayShowAnimation();
            btnsHolder.UpdateVisible(new MessageBoxBtnType[] { MessageBoxBtnType.Ok });
            SetMessage(message);
            clickAct = onClick;
        }

        public void ShowCustomDialog(string message, string[] opts, Action<int> clickAct, bool horizontalButtonLayout = true)
        {
            aligment = MessageBoxAlign.MiddleCenter;
            PlayShowAnimation();
            btnsHolder.gameObject.SetActive(true);


            // StartCoroutine runs ShowCustomButtons up to its first yield at once; the layout swap
            // and button creation may finish in a later frame, while the second measurement in
            // UpdateBubbleSectionRect happens two frames later.
            StartCoroutine(btnsHolder.ShowCustomButtons(opts, horizontalButtonLayout));
            SetMessage(message);
            this.clickAct = clickAct;
        }

        public void ShowDialog(string message, MessageBoxBtnType[] visibleButtons, Action<int> clickAct)
        {
            aligment = MessageBoxAlign.MiddleCenter;
            PlayShowAnimation();
            btnsHolder.UpdateVisible(visibleButtons);
            SetMessage(message);
            this.clickAct = clickAct;
        }

        public void ShowInfoMessage(string message, float lifeTime, MessageBoxAlign aligmnet = MessageBoxAlign.None)
        {
            aligment = aligmnet;
            PlayShowAnimation();
            btnsHolder.UpdateVisible(null);
            SetMessage(message);
            clickAct = null;


            // PlayShowAnimation above has already stopped any earlier timer, so only this one can
            // hide the box.
            infoMsgCoroutine = StartCoroutine(InfoMessageTimeout(lifeTime));
        }

        IEnumerator InfoMessageTimeout(float lifeTime)
        {
            // A realtime wait, so the lifetime still runs out when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(lifeTime);
            HideView();
        }

        public void PlayShowAnimation()
        {
            ClearHideTimeout();
            if ((showAnimSeq != null) && (showAnimSeq.IsPlaying() == true))
            {
                return;
            }

            // A show already in progress or a Visible box gets no new animation; the caller still
            // updates the text and buttons.
            if (boxState != MessageBoxState.Visible)
            {
                if (boxState == MessageBoxState.Invisible)
                {
                    parrotCG.alpha = 0;
                }

                // HideView switched bgWall off, so a show that interrupts the hide turns it back
                // on.
                if (boxState == MessageBoxState.Hiding && bgWall != null)
                {
                    bgWall.SetActive(true);
                }

                boxState = MessageBoxState.Showing;
                // The bubble starts at 1% scale; the sequence fades parrotCG in over 0.7 s, then
                // scales the bubble to full size over 1 s with an overshoot, 1.7 s in total.
                bubbleSection.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                bubbleSection.gameObject.SetActive(true);
                showAnimSeq = DOTween.Sequence();
                showAnimSeq.Append(parrotCG.DOFade(1, 0.7f));

                showAnimSeq.Append(bubbleSection.DOScale(1, 1).SetEase(Ease.OutBack));
                // The state becomes Visible only on completion; a killed show leaves it at
                // Showing.
                showAnimSeq.OnComplete(() =>
                {
                    showAnimSeq = null;
                    boxState = MessageBoxState.Visible;
                });
            }
        }

        void ClearHideTimeout()
        {
            if (infoMsgCoroutine != null)
            {
                StopCoroutine(infoMsgCoroutine);
                infoMsgCoroutine = null;
            }

            // Killed without completing, so the hide sequence's destroying callback is skipped.
            if (hideAnimSeq != null && hideAnimSeq.active == true && hideAnimSeq.IsPlaying() == true)
            {
                hideAnimSeq.Kill(false);
                hideAnimSeq = null;
            }
        }

        void SetAligment()
        {
            if (aligment == MessageBoxAlign.None)
            {
                return;
            }

            var scl = FenbetoCanvasRect.GetScale("messageBox");

            var topPos = 0.0f;
            var leftPos = 0.0f;
            var rect = GetComponent<RectTransform>();

            if (aligment == MessageBoxAlign.BottomLeft || aligment == MessageBoxAlign.MiddleLeft || aligment == MessageBoxAlign.TopLeft)
            {
                leftPos = 0;
            }

            if (aligment == MessageBoxAlign.BottomRight || aligment == MessageBoxAlign.MiddleRight || aligment == MessageBoxAlign.TopRight)
            {
                leftPos = rect.rect.width - sizeX;
            }

            if (aligment == MessageBoxAlign.MiddleCenter)
            {
                // Centering example: Screen.width 1080, scl 1 and sizeX 628 give leftPos (1080 -
                // 628) / 2 = 226. Only MiddleCenter sets topPos; every other alignment leaves it
                // at 0.
                leftPos = (Screen.width * scl - sizeX) / 2;
                topPos = (Screen.height * scl - sizeY) / 2;
            }

            containerRect.anchoredPosition = new Vector2(leftPos, topPos);
        }

        float sizeX
        {
            get
            {
                // Bubble width plus its offset plus 28 of padding, for example 560 + 40 + 28 =
                // 628.
                return bubbleSection.sizeDelta.x + bubbleSection.anchoredPosition.x + 28f; //+ padding
            }
        }

        float sizeY
        {
            get
            {
                return bubbleSection.sizeDelta.y + bubbleSection.anchoredPosition.y + 44f; //+ padding
            }
        }

        public void SetMessage(string message)
        {
            textArea.text = message;
            textRect.ForceUpdateRectTransforms();
            StartCoroutine(UpdateBubbleSectionRect());
        }

        IEnumerator UpdateBubbleSectionRect()
        {
            UpdateBubleSectionCalc();

            // Text height can lag behind the new string until layout has run, so the size is
            // computed once now and again two frames later.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            UpdateBubleSectionCalc();
        }

        void UpdateBubleSectionCalc()
        {
            // Height example: a text height of 60 is raised to minBubbleHeight 100; with the
            // holder active, 72 tall at y 20, the bubble becomes 100 + 72 + 20 + 12 = 204.
            var h = textArea.rectTransform.rect.height;

            if (h < minBubbleHeight)
            {
                h = minBubbleHeight;
            }

            if (btnsHolder.gameObject.activeSelf == true)
            {
                var holderRT = btnsHolder.transform as RectTransform;
                h = h + holderRT.rect.size.y + holderRT.anchoredPosition.y + 12;
            }

            var sizeDelta = bubbleSection.sizeDelta;
            sizeDelta.y = h;
            bubbleSection.sizeDelta = sizeDelta;
            // Alignment depends on sizeX and sizeY, so it is recomputed after every resize.
            SetAligment();
        }

        public void OnBtnClick(int key)
        {
            // Ok hides the box before the callback runs; other keys rely on clickAct, such as the
            // wrappers in MessageBoxMed, to hide it.
            if (key == (int)MessageBoxBtnType.Ok)
            {
                HideView();
            }
            if (clickAct != null)
            {
                clickAct(key);
            }
        }

        public void HideView()
        {
            // The background blocker is hidden on every hide and destroyed together with the view.
            if (bgWall != null)
            {
                bgWall.SetActive(false);
            }
            if (infoMsgCoroutine != null)
            {
                StopCoroutine(infoMsgCoroutine);
                infoMsgCoroutine = null;
            }

            if ((showAnimSeq != null) && (showAnimSeq.IsPlaying() == true))
            {
                showAnimSeq.Kill(false);
                showAnimSeq = null;
            }

            if ((hideAnimSeq != null) && (hideAnimSeq.IsPlaying() == true))
            {
                return;
            }
            PlayHideAnimation();
        }

        public bool IsHiding()
        {
            if ((hideAnimSeq != null) && (hideAnimSeq.IsPlaying() == true))
            {
                return true;
            }

            return false;
        }

        public void PlayHideAnimation()
        { 
            Debug.Log("hide animation play ediliyor .........................   ");

            boxState = MessageBoxState.Hiding;
            // Alpha and scale are snapped to fully shown, so a hide that interrupts a
            // half-finished show still plays from full size.
            parrotCG.alpha = 1;
            bubbleSection.localScale = new Vector3(1f, 1f, 1f);

            // The bubble shrinks over 1 s and is deactivated, then parrotCG fades over 0.7 s
            // before the object is destroyed.
            hideAnimSeq = DOTween.Sequence();
            hideAnimSeq.Append(bubbleSection.DOScale(0.01f, 1).SetEase(Ease.InBack));
            hideAnimSeq.AppendCallback(() =>
           {
               bubbleSection.gameObject.SetActive(false);
           });

            hideAnimSeq.Append(parrotCG.DOFade(0, 0.7f));
            hideAnimSeq.AppendCallback(() =>
            {
                // isDestroyed tells MessageBoxMed.InitView to create a new view next time.
                isDestroyed = true;
                boxState = MessageBoxState.Invisible;

                Destroy(bgWall);
                Destroy(gameObject);
            });
        }

        public bool ViewReady()
        {
            return true;
        }

        protected override void RaiseOnStart()
        {
            btnsHolder.parentView = this;
        }

        protected override void RaiseOnAwake()
        { 
            // Kept across scene loads, so one box can outlive the scene that opened it.
            DontDestroyOnLoad(gameObject);
            isDestroyed = false;
        }

        protected override void RaiseOnCompletedOnDestroy()
        {

        }
    }
}
