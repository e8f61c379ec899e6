/*
 * A sliding window panel that shows itself on Start. Awake records the panel's design y position
 * and moves it one screen height away in canvas units. Show tweens the panel back and fades in the
 * back cover; Hide tweens it away again and then asks SceneMediator to destroy the view. The close
 * button and the back cover both call Hide, the cover only after the show tween has finished.
 * IsOpen reads a static flag, so it reflects the last Show or Hide of any DSWindow.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore;
using App.EvneMex;
using Assets.Scripts.App.Comp.SceneComp;

namespace Assets.Scripts.App.Comp.RallarexUI.RallarexWindows
{
    public class DSWindow : MonoBehaviour, IRallarexWindow, IViewNode
    {


        /// <summary>
        /// Shared by every DSWindow: set by each Show and cleared by each Hide.
        /// </summary>
        public static bool isActive = false;

        /// <summary>
        /// Per-instance guard, so Hide runs its tweens only once per Show.
        /// </summary>
        private bool isShown = false;

        #region COMPONENTS

        private Single beginPosY;
        public Button closeButton;
        public GameObject panel;
        public GameObject backCover;
        private string viewKey;
        #endregion

        #region EVENTS
        public UnityEvent willOpen;
        public UnityEvent willClose;
        #endregion


        public RectTransform target { get { return panel.transform as RectTransform; } }
        public bool IsOpen
        {
            get
            {
                return isActive;
            }
        }

        public void Hide(bool useTween = true)
        {
            if (isShown)
            {
                isShown = false;
                isActive = false;
                willClose?.Invoke();
                var f = target.GetComponent<CanvasGroup>();
               // Slides back to the offset set in Awake over 0.8 s. The view is destroyed only
               // when this tween completes.
               target.DOAnchorPosY(GetHeight(), 0.8f).OnComplete(() => {

                   SceneMediator.DestroyView(this);
                    Debug.Log("ds_window _ destroy edildi ..............");

                });
                CanvasGroup back = null;
                if (backCover != null)
                {
                    back = backCover.GetComponent<CanvasGroup>();
                }
                if (back != null)
                {
                    back.DOFade(0, 0.8f);
                }
            }
        }

        public void Show(bool useTween = true)
        {
            isActive = true;
            isShown = true;
            willOpen?.Invoke();
            CanvasGroup f = target.GetComponent<CanvasGroup>();
            if (f)
            {
                if (useTween)
                {
                    f.DOFade(0, 1f, 0.6f);
                }
                else
                {
                    f.alpha = 0f;
                }
            }
            if (useTween)
            {
                // Clicks on the back cover are ignored until this slide completes.
                target.DOAnchorPosY(beginPosY, 0.8f).OnComplete(() => {
                    showAnimCompleted = true;
                });
            }
            else
            {
                var v = target.anchoredPosition;
                v.y = beginPosY;
                target.anchoredPosition = v;
                showAnimCompleted = true;
            }
            CanvasGroup back = null;
            if (backCover != null)
            {
                back = backCover.GetComponent<CanvasGroup>();
            }
            if (back != null)
            {
                if (useTween)
                {
                    back.DOFade(1, 0.5f);
                }
                else
                {
                    back.alpha = 1f;
                }
            }
        }

        #region UNITY

        void Awake()
        {
            var cg = target.GetComponent<CanvasGroup>();
            if (cg != null)
            {
                cg.alpha = 0;
            }
            // The design y is saved as the Show target before the panel is moved away by
            // GetHeight.
            var beginPos = target.anchoredPosition;
            this.beginPosY = beginPos.y;
            beginPos.y = GetHeight();
            target.anchoredPosition = beginPos;
            if (closeButton != null)
            {
                closeButton.onClick.AddListener(() => { Hide(true); });
            }
            if (backCover != null)
            {
                var b = backCover.GetComponent<Button>();
                if (b)
                {
                    b.onClick.AddListener(() =>
                    {
                        if (showAnimCompleted)
                        {
                            Hide(true);
                        }
                    }
                   );
                }
            }
        }

        private Boolean showAnimCompleted = false;

        void Start()
        {

            Show(useTween:true);
        }

        /// <summary>
        /// Screen height converted into canvas units, used as the off-screen distance.
        /// </summary>
        private float GetHeight()
        {
            return Screen.height * GetScalerScale();
        }
        public float GetScalerScale()
        {
            var cs = GetComponent<CanvasScaler>();
            if (!cs)
            {
                return 1.0f;
            }

            // Blends the width and height ratios to the reference resolution by
            // matchWidthOrHeight, then inverts the result. Example: a 1920x1080 screen with a
            // 1280x720 reference and match 0.5 gives 1.5·0.5 + 1.5·0.5 = 1.5, so the scale is
            // 1/1.5 ≈ 0.667 and GetHeight returns 1080·0.667 = 720. Without a CanvasScaler on this
            // object the scale is 1.
            float scalificationArg = (Single)Screen.width / (Single)cs.referenceResolution.x
                    * (1 - cs.matchWidthOrHeight)
                    + (Single)Screen.height / (Single)cs.referenceResolution.y
                    * cs.matchWidthOrHeight;
            scalificationArg = 1f / scalificationArg;
            return scalificationArg;
        }
        #endregion
    }
}
