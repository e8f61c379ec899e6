/*
 * Represents one accordion page made of a fixed-width area and a resizeable area that the manager
 * grows or shrinks. InitPage stores the manager, marks the page closed and chooses the resizeable
 * area's pivot from which neighbours exist. Open and Close only switch the state into a show or
 * hide animation. UpdateAction then sets the widths from the manager's progress and settles the
 * state when progress reaches 1. When the page is closed, the toggle button asks the manager to
 * open it by orderIndex.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.CommonUI.UIComps.SmAccordion
{
    /// <summary>
    /// Represents the main unit of Accordion UIs. - it's items .
    /// </summary>
    public class SmAccordionPageView : MonoBehaviour
    {
        /// <summary>
        /// Order index, ascending order
        /// </summary>
        public int orderIndex;
        public RectTransform rect;
        public RectTransform fixedArea;

        public RectTransform resizeableArea;

        public Button toggleButton;

        public SmAccordionManager managerRef;

        public SmAccordionPageView nextPage, prevPage;

        public SmAccordionPageState state;

        public RectTransform innerHolder;

        public void InitPage(SmAccordionManager _manager)
        {
            managerRef = _manager;
            state = SmAccordionPageState.Close;
            var pivotVector = resizeableArea.pivot;

            float initRectHeight = 0;

            // Example: the first page (no previous, has next) pivots at its left edge and is
            // offset by the fixed area's width. The last page pivots right, and middle pages pivot
            // at the centre. A lone page keeps its pivot and a zero offset.
            if (prevPage == null && nextPage != null)
            {
                pivotVector.x = 0;
                initRectHeight = fixedArea.sizeDelta.x;
            }
            else if (nextPage == null && prevPage != null)
            {
                pivotVector.x = 1;
            }
            else if (prevPage != null && nextPage != null)
            {
                pivotVector.x = 0.5f;
            }

            resizeableArea.pivot = pivotVector;

            var parentPivotVector = resizeableArea.anchoredPosition;
            parentPivotVector.x = initRectHeight;
            resizeableArea.anchoredPosition = parentPivotVector;
        }

        void Awake()
        {
            toggleButton.onClick.AddListener(OnToggleClick);
        }

        private void OnToggleClick()
        {
            if (state == SmAccordionPageState.Close)
            {
                Debug.Log(orderIndex + " açılıyor ... ");

                // orderIndex is passed as a list index, so it must match this page's position in
                // the manager's pageList.
                managerRef.OpenPage(orderIndex);
            }
            else
            {
                Debug.Log("şimdilik bir aksiyon yok");
            }
        }

        /// <summary>
        /// process yapılacak seviye > rectSize, childSizes, pivotPosition vs
        /// </summary>
        /// <param name="progress"></param>
        public void UpdateAction(float progress)
        {
            if (state == SmAccordionPageState.ShowAnimPlaying || state == SmAccordionPageState.HideAnimPlaying)
            {
                if (state == SmAccordionPageState.ShowAnimPlaying)
                {
                    var animPageSize = resizeableArea.sizeDelta;

                    // Example: pageOpenWidth 700 at progress 0.5 gives a 350-wide resizeable area
                    // and a page width of 350 plus the fixed area.
                    var y = managerRef.pageOpenWidth * progress;

                    animPageSize.x = y;

                    resizeableArea.sizeDelta = animPageSize;

                    var total = rect.sizeDelta;
                    total.x = y + fixedArea.rect.width;

                    rect.sizeDelta = total;

                    // Exact equality holds at the end because the manager clamps progress to 1.
                    if (progress == 1f)
                    {
                        state = SmAccordionPageState.Open;
                    }
                }
                else if (state == SmAccordionPageState.HideAnimPlaying)
                {
                    var animPageSize = resizeableArea.sizeDelta;

                    // Hiding mirrors showing with 1 - progress, so the area shrinks from
                    // pageOpenWidth to zero whatever its width was when Close was called.
                    var y = managerRef.pageOpenWidth * (1 - progress);

                    animPageSize.x = y;

                    resizeableArea.sizeDelta = animPageSize;

                    var total = rect.sizeDelta;
                    total.x = y + fixedArea.rect.width;

                    rect.sizeDelta = total;

                    if (progress == 1f)
                    {
                        state = SmAccordionPageState.Close;
                    }
                }
            }
        }
        void Start()
        {

        }

        public void Open()
        {
            state = SmAccordionPageState.ShowAnimPlaying;

            if (innerHolder)
            {
                var innerHolderSize = innerHolder.sizeDelta;
                // The inner holder gets the full open width at once, so its content has its final
                // width while the resizeable area is still growing.
                var sizeTarget = managerRef.pageOpenWidth;
                innerHolderSize.x = sizeTarget;
            
                innerHolder.sizeDelta = innerHolderSize;
            }

        }

        public void Close()
        {
            state = SmAccordionPageState.HideAnimPlaying;
        }

        private AnimDirection GetOpenAnimDirection()
        {
            // Pages after the current one report Left; all others report Right.
            if (managerRef.currentPage.orderIndex < this.orderIndex)
            {
                return AnimDirection.Left;
            }

            return AnimDirection.Right;
        }

        private void OnDestroy()
        {
            managerRef = null;
            nextPage = null;
            prevPage = null;
        }


    }

}
