/*
 * A horizontally paged window with one user page per stored cookie id, moved by left and right
 * buttons. InitWindow creates every page from pagePrefab but fills only the first, using the
 * current AlcCookies.ins. The other pages load their own data in PageDidShow when first slid to.
 * CalcPagesSizes waits for layout and then gives each page the holder's width. GotoPage tweens the
 * holder so the chosen page lands at its origin and updates which buttons can be pressed.
 * slideIndex is shared by the button handlers and GotoPage.
 */
using System.Collections;
using System.Collections.Generic;
using App.Dm;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Reward.RewardWindow
{
    public class RewardWindowView : MonoBehaviour
    {
        public List<RwUserPageView> pageList;
        public RwUserPageView       pagePrefab;
        public RectTransform        pageHolder;
        public Button               leftBtn;
        public Button               rightBtn;
        /// <summary>
        /// itemCount is the number of cookie ids, which equals the number of pages created in
        /// InitWindow.
        /// </summary>
        private int                 itemCount;

        /// <summary>
        /// slideIndex is the current page index. The button handlers keep it between 0 and
        /// itemCount - 1.
        /// </summary>
        public    int slideIndex;

        private void Start()
        {
            leftBtn.onClick.AddListener(LeftBtnAction);
            rightBtn.onClick.AddListener(RightBtnAction);
        }

        private void RightBtnAction()
        {
            // The right button moves only when a next page exists.
            if (slideIndex < itemCount - 1)
            {
                slideIndex++;
                GotoPage(slideIndex);
            }
        }

        private void LeftBtnAction()
        {
            // The left button moves only when a previous page exists.
            if (slideIndex > 0)
            {
                slideIndex--;
                GotoPage(slideIndex);
            }
        }

        /// <summary>
        /// Waits half a second, then moves to the given page.
        /// </summary>
        IEnumerator GotoPageTimeout(int index)
        {
            yield return new WaitForSeconds(0.5f);
            GotoPage(index);
        }
        
        private void GotoPage(int index)
        {
            slideIndex = index;
            var pageView = pageList[index];
            // Moving the holder by the negative of the page's x brings that page to the holder's
            // origin. A page at x = 1080 puts the holder at -1080.
            var posx     = ((pageView.transform as RectTransform).anchoredPosition.x * -1);
            
            pageView.PageWillShow();
            // PageDidShow fires only after the slide ends, so a page's lazy data load starts once
            // it is in view.
            pageHolder.DOAnchorPosX(posx, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                pageView.PageDidShow();
            });

            // Each edge button is disabled on the matching end page, so the handlers never step
            // past the list.
            if(slideIndex == itemCount - 1)
                rightBtn.interactable = false;
            else
                rightBtn.interactable = true;

            if(slideIndex == 0)
                leftBtn.interactable = false;
            else
                leftBtn.interactable = true;
        }
        
        public void InitWindow()
        {
            pageList = new List<RwUserPageView>();
            var cookies = CookieHelper.GetAllCokkieId();
            itemCount = cookies.Count;

            // With zero or one user there is nowhere to slide, so both buttons are disabled.
            if (itemCount <= 1)
            {
                leftBtn.interactable  = false;
                rightBtn.interactable = false;
            }
            else
            {
                // The window starts on the first page, so only the right button is enabled.
                leftBtn.interactable = false;
                rightBtn.interactable = true;
            }

            int index = 0;
            foreach (var cookie in cookies)
            {
                var pageView = Instantiate(pagePrefab, pageHolder, false);
                pageView.gameObject.SetActive(true);
                pageList.Add(pageView);
                pageView.userId = cookie;

                // Only the first page is filled now, from the current cookie singleton. The others
                // stay empty until PageDidShow.
                if (index == 0)
                {
                    pageView.InitPage(AlcCookies.ins);
                }

                index++;
            }
            // The template is hidden after all clones are made.
            pagePrefab.gameObject.SetActive(false);            
            StartCoroutine(CalcPagesSizes());
        }

        IEnumerator CalcPagesSizes()
        {
            // This waits until the end of the frame so pageHolder's rect has been laid out and
            // reports its real width.
            yield return new WaitForEndOfFrame();

            var width = pageHolder.rect.size.x;

            foreach (var pageView in pageList)
            {
                var rect = pageView.transform as RectTransform;
                // Each page's width is set to the holder's width, so one slide shows exactly one
                // page. The height is kept as it is.
                rect.sizeDelta = new Vector2(width, rect.rect.size.y);
                rect.ForceUpdateRectTransforms();
            }
        }
    }
}
