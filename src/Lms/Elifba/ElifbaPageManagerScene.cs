/*
 * Scene controller that builds every page of the current lesson, places the pages side by side
 * inside pageParent and slides that parent horizontally between them. SetSceneDm must run first:
 * it resolves the lesson, creates the asset provider, loads the pages with their nav sections and
 * shows page 0. Layout runs a frame later and again on each canvas scale change. GotoPage calls
 * the will-hooks, tweens the parent, then runs the did-hooks on all pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Core;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Common;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Mdl;
using Assets.Scripts.Mdl.AlcAnalytics;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Sound;
using Common.Extensions;
using DG.Tweening;
using Lms.Elifba.DmHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace Lms.Elifba
{
    public class ElifbaPageManagerScene : AbstractSceneNode
    {
        public static ElifbaPageManagerScene instance;
        public EbRewardMed rewardMed;
        public string startGroupName = "";
        public EbBasePageView currentPageView { get; private set; }

        public Button prevButton;
        public Button nextButton;

        public float pageGap = 15f;
        public int currPageIndex;
        private Tweener slideXTween;

        public List<EbBasePageView> pageList;
        public GameObject pageParent;
        public EbAssetProvider assetProvider;
        private int screenWidth;
        public EbLessonModel lessonModel;
        public RectTransform headerPanel;
        public EbNavUI navUIView;

        private float pageOffsetY;
        private float pageHeight;

        public static Vector2 pageSize = Vector2.zero;

        public Camera cameraRef;
        public Canvas holderCanvas;

        public override void SetSceneDm(SceneResDm sceneDm)
        {
            // A disabled component ignores the call and builds nothing.
            if (!enabled) { return; }

            base.SetSceneDm(sceneDm);

            instance = this;

            rewardMed = new EbRewardMed();


            Debug.Log(startGroupName + " :   absract sdf asdf asf : " + sceneDm.name);

            // With a start group set and Alc.ins testing false, the chapter comes from that group.
            // The group's first scene then replaces sceneDm for the rest of setup.
            if (!string.IsNullOrEmpty(startGroupName))
            {
                if (!Alc.ins)
                {
                    LmsDataService.ins.SetChapter(startGroupName);

                    var backupSceneDm = ResManager.ins.dm.sceneTree.GetGroupDm(startGroupName).sceneList.First();
                    ResManager.ins.dm.GetSceneDm(backupSceneDm.key);
                    sceneDm = backupSceneDm;

                    var reqbundles = backupSceneDm.reqNames;

                    Debug.Log("lang : " + LangDm.GetLang());
                    Debug.Log("reqBundles  :    " + reqbundles.Join(","));
                }
            }


            // The current chapter must be an EbLessonModel. Any other type gives null here, and
            // the next line throws.
            lessonModel = LmsDataService.ins.currChapter as EbLessonModel;
            CGReg.ins.currentLmsReg.lastVisitedChapter = lessonModel.groupDm.name;
            CGReg.ins.currentLmsReg.lastVisitedContent = sceneDm.key;

            rewardMed.InitMed(lessonModel);
            navUIView.InitUI(lessonModel);


            pageList = new List<EbBasePageView>();

            // Created before LoadPages, which loads every page view through it.
            assetProvider = gameObject.AddComponentAsChild<EbAssetProvider>("eb_asset_provider");
            assetProvider.InitProvider(sceneDm, lessonModel);
            GmEffectPlayer.CreateSingletionInstance(transform);

            LoadPages();


            if (prevButton)
            {
                prevButton.onClick.AddListener(GotoPrevPage);
            }

            if (nextButton)
            {
                nextButton.onClick.AddListener(() => { GotoNextPage(); });
            }


            screenWidth = Screen.width;

            sceneDm.GetBundle("elifba_common");

            currPageIndex = 0;
            // Requires at least one page. An empty lesson throws here.
            currentPageView = pageList[currPageIndex];

            InitializePageVisibity();


            AlcLmsAnalytics.EbContentBegin(lessonModel);

            StartCoroutine(NextFrameInit());
        }

        IEnumerator NextFrameInit()
        {
            yield return new WaitForEndOfFrame();
            FenbetoCanvasRect rect = FenbetoCanvasRect.current;
            if (rect)
            {
                rect.onScaleUpdate.AddListener(OnCanvasScaleUpdate);
            }

            UpdatePageLayout();

        }

        /// <summary>
        /// Example: a 1080x1920 canvas with an active header 120 high gives pageOffsetY 128 and
        /// pageSize 1080x1792. The local gap of 8, not the pageGap field, separates the header from
        /// the pages.
        /// </summary>
        void CalcPageSize()
        {
            FenbetoCanvasRect.GetScale("ebContainer");
            RectTransform ctr = holderCanvas.transform as RectTransform;
            float fW = ctr.rect.width;
            float fH = ctr.rect.height;

            Vector2 sizeDelta = new Vector2(fW, fH);
            float pageGap = 8f;
            if (headerPanel.gameObject.activeSelf)
            {
                pageOffsetY = headerPanel.rect.size.y + pageGap;
            } else
            {
                pageOffsetY = 0;
            }

            pageHeight = sizeDelta.y - pageOffsetY;

            parentRect.sizeDelta = sizeDelta;
            pageSize = new Vector2(sizeDelta.x, pageHeight);

        }
        void LoadPages()
        {
            // Clears the page parent, so the list and layout hold only loaded pages.
            parentRect.transform.DetachChildren();

            CalcPageSize();
            int i = 0;
            foreach (EbPageBaseModel pageModel in lessonModel.pageModelList)
            {
                string viewName = pageModel.viewName;

                GameObject viewGo = assetProvider.LoadPageView(pageModel);
                viewGo.SetActive(true);
                viewGo.transform.SetParent(parentRect);

                var pageView = viewGo.GetComponent<EbBasePageView>();
                pageView.onPageActivityCompleted = PageActivityCompleteHandler;
                pageList.Add(pageView);

                // Sets pageModel, which the visibility hooks read right after loading.
                pageView.InitPageView(pageModel);

                // navui
                EbHeaderPageSection section = navUIView.CreateSection(pageModel);
                if (section)
                {
                    pageView.RegisterHeaderSection(section);
                }

                i++;
            }
        }

        /// <summary>
        /// Reports to rewardMed first, then advances, or runs LessonCompleteAction on the last
        /// page.
        /// </summary>
        void PageActivityCompleteHandler(EbBasePageView target)
        {

            var nextIndex = currPageIndex + 1;
            rewardMed.PageActivityCompleted(target);

            if (nextIndex < pageList.Count)
            {
                GotoNextPage();
            } else
            {
                LessonCompleteAction();
            }

        }

        void LessonCompleteAction()
        {

        }




        #region Control Visibility



        /// <summary>
        /// sayfa görünürlüklerini baslangýc konumundaki sayfaya göre ayarlar
        /// </summary>
        private void InitializePageVisibity()
        {
            // Non-current pages are deactivated and their header sections faded out. The current
            // page runs DidShowTranSitionEnd, which on EbBaseDmPageView pages may request an ad
            // before OnPageReady.
            for (int i = 0; i < pageList.Count; i++)
            {
                EbBasePageView pageView = pageList[i];
                if (i != currPageIndex)
                {
                    InvokeHideTransitionEnd(pageView);
                    continue;
                }

                InvokeShowTransitionEnd(pageView);
            }

        }

        private void InvokeHideTransitionEnd(EbBasePageView page)
        {
            page.DidHideTranSitionEnd();
        }

        /// <summary>
        /// Also updates the nav bar's fixed state and buttons for the page being shown.
        /// </summary>
        private void InvokeShowTransitionEnd(EbBasePageView page)
        {
            page.DidShowTranSitionEnd();
            // NavUI
            navUIView.SetFixedPositionState(page);

        }
        #endregion
        #region Layout

        private void UpdatePageLayout()
        {
            if (pageList == null || pageList.Count == 0)
            {
                return;
            }

            // Runs first so that the parent's sizeDelta, read next, matches the current canvas.
            CalcPageSize();

            Vector2 ts = (pageParent.transform as RectTransform).sizeDelta;

            float anchorX = 0f;
            for (int i = 0; i < pageList.Count; i++)
            {
                EbBasePageView page = pageList[i];

                page.rectTr.localScale = new Vector3(1, 1f, 1);

                // fixedUI pages are shortened by the nav bar's bottom offset, so the fixed bar
                // does not cover them.
                if (page.pageModel.fixedUI)
                {
                    var sizeDelta = pageSize;
                    sizeDelta.y -= navUIView.GetBottomOffset();
                    page.rectTr.sizeDelta = sizeDelta;
                } else
                {
                    page.rectTr.sizeDelta = pageSize;
                }

                page.rectTr.anchoredPosition = new Vector2(anchorX, -pageOffsetY);
                page.rectTr.pivot = new Vector2(0, 1f);
                page.rectTr.anchorMin = new Vector2(0, 1f);
                page.rectTr.anchorMax = new Vector2(0, 1f);

                // With a parent width of 1080 and pageGap 15, pages sit at x = 0, 1095, 2190 and
                // so on.
                anchorX += pageGap + ts.x;
            }


            // Moves the parent, without animation, so the current page lands at x = 0, for example
            // -2190 for page 2.
            float currXPos = pageList[currPageIndex].rectTr.anchoredPosition.x * -1;


            Vector2 pos = parentRect.anchoredPosition;
            pos.x = currXPos;
            parentRect.anchoredPosition = pos;
        }

        float PageWidth()
        {
            return Screen.width * FenbetoCanvasRect.current.xScale;
        }

        void AddPageView(string pageName)
        {


        }
        #endregion
        #region Page Control
        public bool HasNextPage()
        {
            return (currPageIndex + 1 < pageList.Count);
        }
        public bool HasPrevPage()
        {
            return (currPageIndex - 1 >= 0);
        }


        public void GotoNextPage()
        {
            Debug.Log("sonraki sayfa");
            int newIndex = currPageIndex + 1;
            if (newIndex < pageList.Count)
            {
                GotoPage(newIndex);
            }
        }

        public void GotoPrevPage()
        {
            Debug.Log("onceki sayfa");
            int newIndex = currPageIndex - 1;
            if (newIndex >= 0)
            {
                GotoPage(newIndex);
            }
        }

        public void GotoPage(int pageNo)
        {
            // pageNo is not range-checked here. GotoNextPage and GotoPrevPage check it.
            if (currPageIndex == pageNo) { return; }
            if (slideXTween != null)
            {
                // A slide still running is cut short, and its end hooks run at once for
                // currPageIndex, which still holds that slide's target.
                if (slideXTween.IsActive() && slideXTween.IsPlaying())
                {
                    slideXTween.Kill();
                    GotoPageAnimEnd();
                }
            }

            EbBasePageView current = pageList[pageNo];

            EbBasePageView old = null;
            if (currPageIndex > -1)
            {
                old = pageList[currPageIndex];
            }

            if (old)
            {
                old.WillHideTransitionBegin();
            }

            current.WillShowTransitionBegin();

            // Updated before the tween starts, so GotoPageAnimEnd treats this page as current.
            currPageIndex = pageNo;

            // Slides the parent so the target page lands at x = 0, over 0.8 seconds with an
            // overshooting OutBack ease.
            slideXTween = parentRect.DOAnchorPosX(current.rectTr.anchoredPosition.x * -1, 0.8f)
.SetEase(Ease.OutBack)
.OnComplete(GotoPageAnimEnd);

            currentPageView = current;

        }


        private void GotoPageAnimEnd()
        {
            // Every other page, even one already hidden, gets the hide-end hook again.
            for (int i = 0; i < pageList.Count; i++)
            {
                EbBasePageView pageView = pageList[i];
                if (i != currPageIndex)
                {
                    InvokeHideTransitionEnd(pageView);
                    continue;
                }

                InvokeShowTransitionEnd(pageView);
            }
        }

        public RectTransform parentRect { get => pageParent.transform as RectTransform; }


        #endregion


        /// <summary>
        /// A relayout also snaps the parent to the current page, even mid-slide.
        /// </summary>
        private  void OnCanvasScaleUpdate(float scale)
        {
            UpdatePageLayout();
        }

        void OnDestroy()
        {
            instance = null;
        }
    }

}
