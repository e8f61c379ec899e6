/*
 * Shows a modal addition question. Open loads the window prefab, instantiates it, stores the
 * caller's callback and calls Show. Show slides the panel in, picks two addends and their sum, and
 * builds six shuffled answer buttons. The first option or close click reports CorrectClick,
 * WrongClick or Cancelled through the callback and slides the panel out. The static open time and
 * last action feed NeedOpen.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Common.Belnovio;
using UnityEngine;
using App.EvneMex.Helpers;
using DG.Tweening;
using TMPro;

namespace Assets.Scripts.Common.CommonComps.AskParent
{
    public class AskParentWindow : SmObservableTriggerBase, IRallarexWindow, IViewNode

    {
        public enum APWAction
        {
            WrongClick,
            CorrectClick,
            Cancelled
        }

        private static AskParentWindow _instance;


        public CanvasGroup cg;
        public RectTransform rt;
        public AskParentOptionView optPrefab;
        public RectTransform optParent;
        bool _isOpen = false;
        /// <summary>
        /// Set by the first option or close click after each Show, so later clicks during the hide
        /// tween are ignored.
        /// </summary>
        bool _answered = false;

        /// <summary>
        /// Callback supplied by Open. It must be set before any option or close click, because it
        /// is invoked without a null check.
        /// </summary>
        Action<APWAction> onAction;

        public bool IsOpen => _isOpen;

        //  template animasyon tweenler yapılabilir
        private DG.Tweening.Tweener showTween;

        int resultNum = 0;
        int addNum0 = 0;
        int addNum1 = 0;

        public TextMeshProUGUI num_label_0;
        public TextMeshProUGUI num_label_1;
        public TextMeshProUGUI num_label_res;

        public void Hide(bool useTween = true)
        {
            // The target Y is above the rect by GetHeight() plus 150, the same start position Show
            // uses. The object is deactivated only when the tween completes.
            float _targetOffsetY = rt.GetHeight() + 150f;

            hideTween = rt.DOAnchorPosY(_targetOffsetY, 1f).SetEase(Ease.InBack)
                .OnComplete(() =>
                {
                    this.gameObject.SetActive(false);
                });
        }

        //  template animasyon tweenler yapılabilir
        private DG.Tweening.Tweener hideTween;

        public void Show(bool useTween = true)
        {
            // A hide tween still playing would deactivate the object after this Show, so it is
            // killed first.
            if (hideTween != null && hideTween.active)
            {
                if (hideTween.IsPlaying())
                {
                    hideTween.Kill();
                }
            }

            gameObject.SetActive(true);
            _answered = false;

            // önce eski poz
            var predPos = rt.anchoredPosition;
            predPos.y = rt.GetHeight() + 150f;
            rt.anchoredPosition = predPos;

            showTween = rt.DOAnchorPosY(-20f, 1f).SetEase(Ease.OutBack);

            // parametreleri belirle 

            resultNum = UnityEngine.Random.Range(3, 9);
            // Random.Range with ints excludes the max, so resultNum is 3 to 8 and each addend is 1
            // to 7.
            addNum0 = UnityEngine.Random.Range(1, 8);
            addNum1 = UnityEngine.Random.Range(1, 8);

            // Redraws both addends until they sum to resultNum. A pair exists for every possible
            // sum, for example 8 = 1 + 7 and 3 = 1 + 2.
            while ((addNum0 + addNum1) != resultNum)
            {
                addNum0 = UnityEngine.Random.Range(1, 8);
                addNum1 = UnityEngine.Random.Range(1, 8);
            }

            num_label_0.text = "" + addNum0;
            num_label_1.text = "" + addNum1;

            /// bulunan result number a 5 tane cocuk lazım.
            List<int> choices = new List<int>() { resultNum };

            // Adds five distinct wrong answers from 1 to 8. There are eight possible values, so
            // six distinct ones always fit and the inner redraw loop ends.
            for (int i = 0; i < 5; i++)
            {
                var rand = UnityEngine.Random.Range(1, 9);
                while (choices.Contains(rand))
                {
                    rand = UnityEngine.Random.Range(1, 9);
                }

                choices.Add(rand);
            }

            RandomUtil.Shuffle(choices);

            /// şuanda choices list'inde 
            /// result int i ve diğer 5 random number bulunmakta
            /// bir optionview i instanste et .InitView ile set et. button click e result int i set et.

            for (int i = 0; i < 6; i++)
            {
                var ttopt = Instantiate(optPrefab, optParent, false);

                ttopt.InitView(choices[i], i);
                // ttopt is declared inside the loop, so each listener captures its own option and
                // compares that option's number to resultNum.
                ttopt.buttonRef.onClick.AddListener(() =>
                    {
                        if (_answered)
                            return;
                        _answered = true;

                        if (ttopt.txtNumber == resultNum)
                        {
                            onAction.Invoke(APWAction.CorrectClick);
                            _lastUserAction = APWAction.CorrectClick;
                        }
                        else
                        {
                            onAction.Invoke(APWAction.WrongClick);
                            _lastUserAction = APWAction.WrongClick;
                        }

                        Hide();
                    }
                );
            }

            optPrefab.gameObject.SetActive(false);
        }

        public void PlayHideAnimation()
        {
            Debug.Log("hide animation play ediliyor .........................   ");
        }

        public void OnCloseBtnClick()
        {
            // Shares the _answered guard with the option buttons, so a cancel after an answer, or
            // a second cancel, does nothing.
            if (_answered)
                return;
            _answered = true;

            _lastUserAction = APWAction.Cancelled;
            onAction.Invoke(APWAction.Cancelled);
            Hide();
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

        static DateTime? _lastOpenTime;
        static APWAction _lastUserAction;

        /// <summary>
        /// The open time is recorded here, so NeedOpen's 120-second window counts from opening, not
        /// from answering.
        /// </summary>
        public static void Open(Action<APWAction> onAction)
        {
            _lastOpenTime =
                DateTime.Now;

            var gb = Instantiate(ResourcesHelper.LoadSharedPrefab<AskParentWindow>("AskParentCanvas", "Panels"));
            _instance = gb;
            gb.onAction = onAction;
            gb .Show();
        }

        public static void Close()
        {
            var instance = _instance;
            // Unity's bool conversion is false for a destroyed window as well as for null, so
            // Close does nothing in either case.
            if(instance)
            instance.Hide();
        }

        public static bool NeedOpen()
        {
            if (!_lastOpenTime.HasValue)
                return true;
            var currTime = DateTime.Now;
            var diff = (currTime - _lastOpenTime)?.TotalSeconds;

            var needTimeElapse = 120;
            // Skips the check only when the last Open was under 120 seconds ago and the stored
            // last action is CorrectClick. For example, opened 60 s ago and answered correctly
            // gives false.
            if (diff < needTimeElapse && _lastUserAction == APWAction.CorrectClick)
                return false;
            else
                return true;
        }
    }
}
