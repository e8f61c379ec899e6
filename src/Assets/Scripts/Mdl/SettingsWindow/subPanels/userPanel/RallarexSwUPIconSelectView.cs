/*
 * Slides a horizontal holder between character icons and reports the chosen character. The slide
 * index maps to iconList, so the holder's children must follow the order boy, girl, none. The
 * arrow buttons move one step and invoke onSelect. SetIcon jumps to a character after a delay
 * without invoking onSelect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Dm;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.userPanel
{
    public class RallarexSwUPIconSelectView : MonoBehaviour
    {
        public Button leftBtn;
        public Button rightBtn;
        public RectTransform holder;
        public int slideIndex;

        public int itemCount = 3;
        public UserCharacter[] iconList;
        public Action<UserCharacter> onSelect;

        void Awake()
        {
            // The order matters: slide i selects iconList[i].
            iconList = new UserCharacter[] { UserCharacter.boy, UserCharacter.girl, UserCharacter.none };
        }

        void Start()
        {
            // Both buttons are wired only when leftBtn is set; rightBtn is then assumed to exist.
            if (leftBtn)
            {
                leftBtn.onClick.AddListener(LeftBtnAction);
                rightBtn.onClick.AddListener(RightBtnAction);
            }

            // The inspector value of itemCount is replaced by the real child count once Start
            // runs.
            itemCount = holder.transform.childCount;
        }

        public void RightBtnAction()
        {

            // Stops at the last slide, so the index never passes itemCount - 1.
            if (slideIndex < itemCount - 1)
            {
                slideIndex++;
                GotoPage(slideIndex);
                onSelect?.Invoke(iconList[slideIndex]);
            }
        }

        public void LeftBtnAction()
        {
            if (slideIndex > 0)
            {
                slideIndex--;
                GotoPage(slideIndex);
                onSelect?.Invoke(iconList[slideIndex]);
            }
        }


        /// <summary>
        /// The move waits 0.5 seconds and never fires onSelect, so showing the stored icon does not
        /// save it back.
        /// </summary>
        public void SetIcon(UserCharacter character)
        {
            var val = Array.IndexOf(iconList, character);

            StartCoroutine(GotoPageTimeout(val));
        }

        IEnumerator GotoPageTimeout(int index)
        {
            yield return new WaitForSeconds(0.5f);
            GotoPage(index);
        }


        void GotoPage(int index)
        {
            slideIndex = index;
            // Negating the child's anchored x brings that child to the holder's origin. For
            // example, a child at x = 800 moves the holder to -800 over 0.5 seconds with an
            // overshooting ease.
            var targetX = (holder.GetChild(slideIndex) as RectTransform).anchoredPosition.x * -1.0f;
            holder.DOAnchorPosX(targetX, 0.5f).SetEase(Ease.OutBack);

            // Disables the right arrow on the last slide and the left arrow on the first.
            if (leftBtn)
            {
                if (slideIndex == itemCount - 1)
                {
                    rightBtn.interactable = false;
                }
                else
                {
                    rightBtn.interactable = true;
                }

                if (slideIndex == 0)
                {
                    leftBtn.interactable = false;
                }
                else
                {
                    leftBtn.interactable = true;
                }
            }
        }
    }
}
