/*
 * Drives a horizontal accordion of SmAccordionPageView children in which the selected page
 * animates open while the others close. Start collects the child pages, including inactive ones.
 * InitManager links neighbours and gives the rect width left after all fixed areas to
 * pageOpenWidth. It then opens the first page and starts an animation. OpenPage switches the
 * current page and restarts the animation. Update advances that animation over ANIM_DURATION
 * seconds, passing a 0-to-1 progress to each page and laying pages end to end along x.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.CommonUI.UIComps.SmAccordion
{
    public class SmAccordionManager : MonoBehaviour
    {

        public Canvas canvasRef; // update rect dimensions
        public RectTransform rect;
        public List<SmAccordionPageView> pageList; // * init rect positions

        public float pageOpenWidth { get; private set; }

        public SmAccordionPageView currentPage;

        int pageCount;
        bool isAnimating = true;
        const float ANIM_DURATION = 1f;
        public float animElapsedTime = 0f;
        float animProgress;

        public void AddPage(SmAccordionPageView pageView)
        {
            if (pageList == null)
            {
                pageList = new List<SmAccordionPageView>();
            }

            // The first page added becomes current, so OpenPage has a page to close. InitManager
            // later resets current to list index 0.
            if (pageList.Count == 0)
            {
                currentPage = pageView;
            }
            pageList.Add(pageView);
        }

        /// <summary>
        /// finds the setss necessary space for the prefences -  called when all pages are added , run once or update all
        /// </summary>
        public void InitManager()
        {
            var staticGivenSpace = 0f;
            pageCount = pageList.Count;
            // first run give them space based on your needs
            for (var i = 0; i < pageCount; i++)
            {

                var currentPage = pageList[i];

                if (i != 0)
                {
                    // Linking runs in its own pass before InitPage, because each page picks its
                    // resizeable-area pivot from whether these neighbours exist.
                    currentPage.prevPage = pageList[i - 1];
                }
                {
                    if (i != pageCount - 1)
                    {
                        currentPage.nextPage = pageList[i + 1];
                    }
                }


            }

            for (var i = 0; i < pageCount; i++)
            {

                var currentPage = pageList[i];


                staticGivenSpace += currentPage.fixedArea.rect.width;


                currentPage.InitPage(this);

                if (i != 0)
                {
                    // Every page but the first starts in the hide animation. The first is opened
                    // just after the loop.
                    currentPage.Close();
                }

            }


            // Example: a 1000-wide manager with three pages whose fixed areas are 100 wide leaves
            // 700 for the open page.
            pageOpenWidth = rect.rect.width - staticGivenSpace;

            currentPage = pageList[0];
            currentPage.Open();

            LayoutPages();

            ResetAnimation();
        }

        public void OpenPage(int index)
        {
            // Reopening the current page skips Close but still calls Open, which restarts its show
            // animation from zero width.
            var newSelectedPage = pageList[index];

            if (currentPage != newSelectedPage)
            {
                currentPage.Close();
                currentPage = newSelectedPage;
            }

            currentPage.Open();

            ResetAnimation();
        }


        void ResetAnimation()
        {
            isAnimating = true;
            // Elapsed time counts down from ANIM_DURATION, so progress is 1 - elapsed / duration.
            animElapsedTime = ANIM_DURATION;
        }


        void LayoutPages()
        {

        }

        public void AlignPages(float progress)
        {
            var heightTotal = 0f;

            for (var i = 0; i < pageCount; i++)
            {
                var currentPage = pageList[i];
                currentPage.UpdateAction(progress);

                var pageNewRectPosition = currentPage.rect.anchoredPosition;
                // Each page starts where the previous page's current width ends, so pages stay
                // adjacent while their widths change.
                pageNewRectPosition.x = heightTotal;

                currentPage.rect.anchoredPosition = pageNewRectPosition;

                heightTotal += currentPage.rect.rect.width;
            }


        }
        private void Update()
        {

            if (isAnimating)
            {
                animElapsedTime -= Time.deltaTime;
                // Example: 0.25 s left of 1 s gives progress 0.75. Once elapsed reaches zero or
                // less, progress clamps to 1, which lets pages settle their state before the
                // animation stops.
                animProgress = 1 - (animElapsedTime / ANIM_DURATION);

                animProgress = Mathf.Clamp01(animProgress);

                AlignPages(animProgress);

                if (animElapsedTime <= 0)
                {
                    isAnimating = false;
                }
            }
        }

        private void LateUpdate()
        {
            if (isAnimating)
            {
                var heightTotal = 0f;

                for (var i = 0; i < pageCount; i++)
                {
                    var currentPage = pageList[i];

                    var pageNewRectPosition = currentPage.rect.anchoredPosition;
                    pageNewRectPosition.x = heightTotal;

                    currentPage.rect.anchoredPosition = pageNewRectPosition;

                    heightTotal += currentPage.rect.rect.width;
                }
            }
        }

        /// <summary>
        /// scale update etc- should call after reassiging the constraints of the pages
        /// </summary>
        public float GetAwaibleSpace()
        {
            var total = 0f;

            foreach (var page in pageList)
            {
                // Sums each page's current rect width, so during an animation the result changes
                // from frame to frame.
                total += page.rect.rect.width;
            }

            return total;
        }

        private void Awake()
        {

        }

        private void Start()
        {
            var prefabs = transform.GetComponentsInChildren<SmAccordionPageView>(true);

            if (prefabs != null && prefabs.Count() > 0)
            {
                pageList = prefabs.ToList();
                InitManager();
            }
        }


    }    
}
