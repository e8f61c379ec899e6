/*
 * Shrinks a panel once at startup so it fits inside the canvas with minPadding on each side, or,
 * for a preserved axis, keeps that axis at its original offsets. Start launches a coroutine that
 * waits two end-of-frame yields so layout has settled before it reads the canvas and target sizes.
 * Each axis is handled on its own. sizeDelta is written only when a target differs from the
 * measured size, and preserved axes then get their offsets restored.
 */
using System.Collections;
using Assets.Scripts.Common.CommonUI.UIComps;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.CommonUI.ResponsiveUI
{
    public class PanelSizeFixer : MonoBehaviour
    {
        public RectTransform targetRect;
        public RectTransform canvasRect;
        public Assets.Scripts.Common.CommonUI.UIComps.FenbetoCanvasRect smRect;
        public bool preserveXaxsis;

        public bool preserveYaxsis;
        public float minPadding = 15;
        //vertical margin arası küçülme attıktan sonranormal göstermeliyiz
        // scrollRect bar akktığında alttan s veya sağlardan yapay margin yaratıyor
        // scroll bir sorun olmadığı sürece içini fix sizeda bölmek mantlıki

        void Start()
        {
            StartCoroutine(FixAction());
        }
        //rect sizeları campleks olabiliyor
        IEnumerator FixAction()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            var canvasWindowRealWidth = canvasRect.rect.size.x;
            var canvasWindowRealHeight = canvasRect.rect.size.y;

            var targetRectWidth = targetRect.rect.size.x;
            var targetRectHeight = targetRect.rect.size.y;

            var xAxisTarget = targetRectWidth;
            var yAxisTarget = targetRectHeight;

            var initOffSetMax = targetRect.offsetMax;
            var initOffSetMin = targetRect.offsetMin;
            // sizelarda cnavas window realden kucuk deilse mainden cikar
            if (!preserveXaxsis)
            {
                // Example: a canvas width of 1000 and minPadding 15 give a limit of 970, so a
                // 1200-wide panel gets 970 while an 800-wide one keeps 800.
                if (targetRectWidth > (canvasWindowRealWidth - (2 * minPadding)))
                {
                    xAxisTarget = canvasWindowRealWidth - (2 * minPadding);
                }
            }
            else
            {
                // Zero here pairs with the offset restore below: a preserved axis ends up with its
                // original offsetMin and offsetMax rather than a computed width.
                xAxisTarget = 0;
            }

            if (!preserveYaxsis)
            {
                if (targetRectHeight > (canvasWindowRealHeight - (2 * minPadding)))
                {
                    yAxisTarget = canvasWindowRealHeight - (2 * minPadding);
                }
            }
            else
            {
                yAxisTarget = 0;
            }

            var rectTransformIsUpdated = false;
            if (xAxisTarget != targetRectWidth || yAxisTarget != targetRectHeight)
            {
                rectTransformIsUpdated = true;
                targetRect.sizeDelta = new Vector2(xAxisTarget, yAxisTarget);

            }

            if (preserveYaxsis || preserveXaxsis)
            {
                // Setting sizeDelta moves offsetMin and offsetMax, so the captured initial offsets
                // are written back on each preserved axis, which undoes the size change there.
                targetRect.offsetMax = new Vector2(preserveXaxsis ? initOffSetMax.x : targetRect.offsetMax.x, preserveYaxsis ? initOffSetMax.y : targetRect.offsetMax.y);
                targetRect.offsetMin = new Vector2(preserveXaxsis ? initOffSetMin.x : targetRect.offsetMin.x, preserveYaxsis ? initOffSetMin.y : targetRect.offsetMin.y);
            }


            if (rectTransformIsUpdated)
            {
                targetRect.ForceUpdateRectTransforms();
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
