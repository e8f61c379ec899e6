/*
 * Bottom navigation bar that slides up into view and down out of it with DOTween. Unless the
 * current page asks for a fixed bar, it hides itself a few seconds after the last tap. It enables
 * the prev, next and play/pause buttons for the current page and clones one header section per
 * page from prefab templates. Play/pause toggles go to the current page if it implements
 * IEbNavUIListenerView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Dm;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.AlcAnalytics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lms.Elifba
{
    public class EbNavUI : MonoBehaviour
    {
        [SerializeField]
        EbHeaderPageSection[] sectionPrefabs;
        /// <summary>
        /// Clones made by CreateSection, one for each page model with a matching prefab.
        /// </summary>
        List<EbHeaderPageSection> sectionCache;

        CanvasGroup cg;
        public RectTransform rect;

        /// <summary>
        /// Seconds left before auto-hide. Update counts it down while the bar is visible and not
        /// fixed.
        /// </summary>
        float hideTimeout;

        public bool isFixed = false;
        public bool visible = true;

        float hideTimeoutLen = 3.5f;

        public Toggle playPauseBtn;

        public static EbNavUI instance;

        /// <summary>
        /// Set only by OnPlayBegin and OnPlayEnd, and compared in OnPlayPauseToggle.
        /// </summary>
        bool playPauseFlag;

        private void Awake()
        {

            sectionCache = new List<EbHeaderPageSection>();

            // Templates are hidden so that only clones appear. Clones copy this inactive state.
            foreach (var section in sectionPrefabs)
            {
                section.gameObject.SetActive(false);
            }
        }
        void Start()
        {
            cg = GetComponent<CanvasGroup>();
            rect = GetComponent<RectTransform>();
            // A bar placed below its anchor in the scene starts out counted as hidden.
            if (rect.anchoredPosition.y < 0)
            {
                visible = false;
            }

            instance = this;

            playPauseFlag = true;
            playPauseBtn.onValueChanged.AddListener(OnPlayPauseToggle);
        }

        Vector2 _anchoredPosition;
        void OnPlayPauseToggle(bool val)
        {
            // Assigning isOn in OnPlayBegin or OnPlayEnd also raises onValueChanged. The flag is
            // set first, so val equals it and no listener action runs.
            if (val != playPauseFlag)
            {
                IEbNavUIListenerView view =  GetNavListener();

                if (val)
                {
                    if (view!=null)
                    view.UIPlayAction();
                }
                else
                {
                    if (view != null)
                    view.UIPauseAction();
                }
            }
        }

        public IEbNavUIListenerView GetNavListener()
        {
           return ElifbaPageManagerScene.instance.currentPageView as IEbNavUIListenerView;

        }

        public event Action onSizeTweenUpdated = ()=> { };


        /// <summary>
        /// A tap while the bar is visible only restarts the hide countdown.
        /// </summary>
        public void TabHandler(Vector2 pos)
        {
            if (visible)
            {
                hideTimeout = hideTimeoutLen;
                return;
            }

            ShowUI();
        }

        void Update()
        {
            if (visible && !isFixed)
            {
                // With hideTimeoutLen at 3.5, the bar hides about 3.5 seconds after the last
                // ShowUI or tap. HideUI clears visible, so this branch runs once.
                if (hideTimeout < 0)
                {
                    HideUI();
                    hideTimeout = 0;
                } else
                {
                    hideTimeout -= Time.deltaTime;
                }

            }
        }


        public void ShowUI()
        {
            // Targets y = 11. _anchoredPosition keeps the tween's target, and GetBottomOffset
            // reads it even mid-tween.
            _anchoredPosition = new Vector2(rect.anchoredPosition.x, 11.0f);
            hideTimeout = hideTimeoutLen;
            rect.DOAnchorPosY(_anchoredPosition.y, 1.0f).OnUpdate(OnSizeTweenUpdate);

            visible = true;
        }

        public void HideUI()
        {

            // Moves down by the bar's full height, so it ends just out of view.
            _anchoredPosition = new Vector2(rect.anchoredPosition.x, -1.0f * rect.rect.height);
            rect.DOAnchorPosY(_anchoredPosition.y, 1.0f).OnUpdate(OnSizeTweenUpdate);

            visible = false;
        }

        /// <summary>
        /// pozisyon y değiştiğinde konformajın bu fonksiyonu çağırmasını sağlıyoruz
        /// </summary>
        void OnSizeTweenUpdate()
        {
            onSizeTweenUpdated();
        }


        public void InitUI(EbLessonModel lessonModel)
        {
            foreach (var section in sectionCache)
            {
                section.gameObject.SetActive(false);
            }
        }


        public EbHeaderPageSection GetSection(EbPageBaseModel pageModel)
        {
            return sectionCache.SingleOrDefault(x => x.targetModel == pageModel);
        }


        public EbHeaderPageSection CreateSection(EbPageBaseModel pageModel)
        {
            // Returns null when no prefab has the page's type. SingleOrDefault throws if two
            // prefabs share one.
            var prefab = sectionPrefabs.SingleOrDefault(x => x.pageType == pageModel.pageType);
            if (!prefab)
            {
                return null;
            }

            var obj = Instantiate(prefab, prefab.transform.parent, false);
            obj.targetModel = pageModel;

            sectionCache.Add(obj);
            return obj;
        }

        public void SetFixedPositionState(EbBasePageView pageView)
        {
            bool fixedState = pageView.pageModel.fixedUI;

            // Prev is disabled on the first page and next on the last, based on the page manager's
            // list.
            if (pageView.pageModel.pageIndex == 0)
            {
                prevBtn.interactable = false;
            } else
            {
                prevBtn.interactable = true;
            }

            if (pageView.pageModel.pageIndex == ElifbaPageManagerScene.instance.pageList.Count() - 1) {
                nextBtn.interactable = false;
            } else {
                nextBtn.interactable = true;
            }

            if (GetNavListener() == null)
            {
                this.playPauseBtn.interactable = false;
            } else
            {
                this.playPauseBtn.interactable = true;
            }


            isFixed = fixedState;
            // A fixed bar sits at y = 0, spans the full width and does not auto-hide. Otherwise
            // the bar is inset 11 units on each side and shown, which restarts the countdown.
            if (isFixed)
            {
                _anchoredPosition = new Vector2(rect.anchoredPosition.x, 00f);
                rect.DOAnchorPosY(_anchoredPosition.y, 1.0f);
                cg.alpha = 1f;

                Vector2 offsetMin = rect.offsetMin;
                Vector2 offsetMax = rect.offsetMax;
                offsetMin.x = 0;
                offsetMax.x = 0;
                rect.offsetMin = offsetMin;
                rect.offsetMax = offsetMax;
            } else
            {
                Vector2 offsetMin = rect.offsetMin;
                Vector2 offsetMax = rect.offsetMax;
                offsetMin.x = 11;
                offsetMax.x = -11;
                rect.offsetMin = offsetMin;
                rect.offsetMax = offsetMax;
                ShowUI();
            }



        }

        public Button prevBtn;
        public Button nextBtn;


        public void BackAction()
        {
            App.EvneMex.Facade.ins.Fire(new SceneCommand() { action = SceneAction.ExitLmsContent });
        }


        /// <summary>
        /// Height plus target y. With height 100, this is 111 when shown, 100 when fixed and 0 when
        /// hidden.
        /// </summary>
        public float GetBottomOffset()
        {
            return rect.rect.height + _anchoredPosition.y;
        }

        void OnDestroy()
        {
            onSizeTweenUpdated = null;
            instance = null;
        }

        #region Play Pause

        public void OnPlayEnd()
        {
            this.playPauseFlag = false;
            this.playPauseBtn.isOn = false;
        }

        public void OnPlayBegin()
        {
            this.playPauseFlag = true;
            this.playPauseBtn.isOn = true;
        }
        #endregion

    }
}
