/*
 * Moves the current lesson page horizontally while dragging and turns a long enough drag into page
 * navigation. A caller feeds OnBeginDrag, OnDrag and OnEndDrag in that order. Begin records the
 * start position and prepares the neighbouring pages. Drag accumulates the position and moves
 * targetRect once the horizontal travel passes swipeBeginDeltaX. End either switches page or
 * animates back.
 */
using System;
using Assets.Scripts.Common.Extensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lms.Elifba
{
    public class EbSwipeManager : MonoBehaviour
    {
        public float swipeBeginDeltaX = 45f;

        private Vector2 screenStartPos = Vector2.zero;
        private Vector2 screenEndPos = Vector2.zero;
        private Vector2 screenCurrPos = Vector2.zero;

        private Vector2 pointerStartParentPosition;
        private Vector2 pointerStartLocalPosition;

        public ElifbaPageManagerScene target;
        public RectTransform targetRect;

        private Vector2 pointerDelta;

        public static bool blockVerticalMove;
        public RectTransform moveTarget;
        public Camera cam;

        private float touch0StartTime;

        private bool allowSwipe = false;

        private void Start()
        {
            // Any targetRect assigned before Start is replaced by moveTarget.
            targetRect = moveTarget;
        }

        public void OnBeginDrag(Vector2 position)
        {
            allowSwipe = false;
            blockVerticalMove = false;
            
            // Without an active target the drag is ignored: start positions are not updated and
            // neighbour pages are not prepared, though the flags above are already reset.
            if(targetRect == null || !targetRect.gameObject.activeInHierarchy)
                return;
            
            touch0StartTime = Time.time;
            screenCurrPos = position;
            screenStartPos = position;
            ShowPrevNextPage();
        }


        public RectTransform cachedRect
        {
            get { return target.currentPageView.transform as RectTransform; }
        }

        /// <summary>
        /// Calls WillShowTransitionBegin on the pages before and after the current index, skipping
        /// the ends of the list. HidePrevNextPage makes the matching DidHideTranSitionEnd calls.
        /// </summary>
        private void ShowPrevNextPage()
        {
           int index = target.currPageIndex;
           if (index > 0)
           {
               target.pageList[index - 1].WillShowTransitionBegin();
           }

           if (index < target.pageList.Count - 1)
           {
               target.pageList[index + 1].WillShowTransitionBegin();
           }
        }
        
        
        public void OnDrag(Vector2 delta)
        {
            pointerDelta = delta;
            screenCurrPos += delta;
            // Deltas that come before the threshold is crossed are not applied, so the page lags
            // the pointer. With 20-unit steps, the third step reaches 60 > 45, and only that
            // step's 20 moves the page.
            if (!allowSwipe)
            {
                if (Math.Abs(screenCurrPos.x - screenStartPos.x) > swipeBeginDeltaX)
                {
                    allowSwipe = true;
                }
            }

            if (allowSwipe)
            {
                Swipe();
            }
        }
        
        public void OnEndDrag(Vector2 position)
        {
            if(targetRect == null || !targetRect.gameObject.activeInHierarchy)
                return;
            
            screenEndPos = position;
            blockVerticalMove = false;
            
            if (allowSwipe)
            {
                EndSwipe();
            }
        }

        /// <summary>
        /// Judges the total travel from begin to end, not the last delta. Right goes to the
        /// previous page, left goes to the next page, and a missing page or short travel returns
        /// the page.
        /// </summary>
        private void EndSwipe()
        {
            Vector2 delta = (screenEndPos - screenStartPos);
            if (IsSwipedRight(delta))
            {
                if (target.HasPrevPage())
                {
                    target.GotoPrevPage();
                }
                else
                {
                    GotoBackPosition();
                }
            }
            else if (IsSwipedLeft(delta))
            {
                if (target.HasNextPage())
                {
                    target.GotoNextPage();
                }
                else
                {
                    GotoBackPosition();
                }
            }
            else
            {
                GotoBackPosition();
            }
        }

        private void GotoBackPosition()
        {
            if (target && target.currentPageView)
            {
                var r = cachedRect;

                // Tweens targetRect's x over 0.8 s with OutBack to the negation of the current
                // page view's anchored x, then hides the neighbours when the tween completes.
                targetRect.DOAnchorPosX(cachedRect.anchoredPosition.x * -1, 0.8f)
                    .SetEase(Ease.OutBack).OnComplete(() =>
                    {
                        HidePrevNextPage();
                    });
            }
        }
        
        
        private void HidePrevNextPage()
        {
            int index = target.currPageIndex;
            if (index > 0)
            {
                target.pageList[index - 1].DidHideTranSitionEnd();
            }

            if (index < target.pageList.Count - 1)
            {
                target.pageList[index + 1].DidHideTranSitionEnd();
            }
        }

        private void Swipe()
        {
            var oldAnchorPos = targetRect.anchoredPosition;
            
            var newAnchorPos = targetRect.anchoredPosition + pointerDelta;
            // Only x follows the pointer; y keeps its old value.
            newAnchorPos.y = oldAnchorPos.y;
            targetRect.anchoredPosition = newAnchorPos;
        }

        private bool IsSwipedRight(Vector3 position)
        {
            return position.x > 0 && position.x > GetRequiredDistance(position.x);
        }
        private bool IsSwipedLeft(Vector3 position)
        {
            return position.x < 0 && position.x < GetRequiredDistance(position.x);
        }
        
        /// <summary>
        /// The threshold is 30% of the screen width, signed like the travel. On a 1000-pixel
        /// screen, a travel of 350 counts as a right swipe, 200 does not, and -350 counts as a left
        /// swipe.
        /// </summary>
        private float GetRequiredDistance(float positionX)
        {
            float newPageSwipeLimit = Screen.width * 0.3f;
            float requiredDistance =  (positionX > 0) ? newPageSwipeLimit : -newPageSwipeLimit;
            return requiredDistance;
        }
    }
}
