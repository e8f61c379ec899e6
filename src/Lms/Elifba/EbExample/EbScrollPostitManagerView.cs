/*
 * Shows one postit image at a time inside a scroll view and resizes the scroll content to the
 * image's aspect ratio. InitView stores the model, reads layout overrides and resets the current
 * index. UpdatePostit sets the sprite, then starts a coroutine that waits for layout before
 * measuring and sizing the image and the scroll content.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Lms.Elifba.EbSound;
using UnityEngine.EventSystems;
using Lms.Elifba.EbExample;
using Lms.Elifba.EbExample.ExampleParts;
using UnityEngine.UI;
using Lms.Elifba.EbParts;

namespace Lms.Elifba.EbExample
{
    public class EbScrollPostitManagerView : EbPostitManagerView
    {
        public Image contentImg;
        public RectTransform contentRect;
        public ScrollRect scrollView;

        public override void InitView(EbExamplePageModel parentModel, EbPostitPanelModel postitModel)
        {
            model = postitModel;
            // The fitHeight and topOffset overrides come from the postit model only for shared
            // views; otherwise the current values are kept.
            if (parentModel.sharedView)
            {
                fitHeight = postitModel.GetDicBool("fitHeight", fitHeight);
                topOffset = postitModel.GetDicInt("topOffset", topOffset);
            }
            // Reset to -1 so that the first UpdatePostit call, even for index 0, is not skipped as
            // a repeat.
            currentIndex = -1;
            // Always uses the scroll view's content rect, whatever was assigned in the Inspector.
            contentRect = scrollView.content;
        }

        public override void UpdatePostit(int index)
        {
            // Ignores calls while the view is inactive, before InitView, for the index already
            // shown, or for an index past the end of the list.
            if(!gameObject.activeSelf || model==null)
            {
                return;
            }
            if (index == currentIndex)
            {
                return;
            }
            if(index >= model.postitVmList.Count)
            {
                return;
            }
            currentIndex = index;
            var newImg = GetPostitImage(index);
            contentImg.sprite = newImg;
            contentImg.preserveAspect = true;
            StartCoroutine(CalcImgSize());
        }

        IEnumerator CalcImgSize()
        {
            // Waits two frames so that the content rect's layout width has settled before it is
            // read.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            var holderSize = contentRect.sizeDelta;
            var imgRect = contentImg.transform as RectTransform;

            var width = contentImg.sprite.texture.width;
            var height = contentImg.sprite.texture.height;
            // Height follows the texture's aspect at the content's current width: content 800 wide
            // with a 1024x512 texture gives 800 * 512 / 1024 = 400.
            var newHolderHeight = contentRect.rect.size.x * height / width;
            holderSize.y = newHolderHeight;
            holderSize.x = contentRect.rect.size.x;
            imgRect.sizeDelta = holderSize;
            contentImg.preserveAspect = true;

            // The image gets both computed sizes, but the content keeps its own sizeDelta width
            // and takes only the new height, which sets the scroll length.
            holderSize.x = contentRect.sizeDelta.x;
            contentRect.sizeDelta = holderSize;
        }

    }
}
