/*
 * Runs the example page's bottom navigation strip: it swaps the play/pause icon as playback starts
 * and stops, and resizes the strip to fit whichever option buttons are visible. Start caches the
 * icon image and draws the first icon. After that, OnPlayBegin and OnPlayEnd flip onPlayState.
 * InitSectionState hides the options the page does not need and then sets the width.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lms.Elifba.EbExample.ExampleParts;
using Lms.Elifba.EbSound;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;
using UnityEngine.EventSystems;



namespace Lms.Elifba.EbExample
{
    public class EbExampleNavSection : MonoBehaviour
    {
        public Button prevButton;
        public Button nextButton;
        public Button playPauseButton;
        public Button soundSettingsButton;
        public EbSoundModeSelectUI soundModeBtn;
        public Toggle letterSwitchBtn;
        public Toggle gridToggleBtn;
        public Toggle playModeToggleBtn;

        public bool onPlayState = false;
        public Sprite pauseSprite;
        public Sprite playSprite;

        Image playPauseTargetImage;

        public RectTransform buttonsHolder;

        void Start()
        {
            // The play/pause button must have a child named "icon" with an Image, or Find returns
            // null and this line throws.
            playPauseTargetImage = playPauseButton.transform.Find("icon").GetComponent<Image>();
            UpdatePlayPauseIcon();
        }

        void UpdatePlayPauseIcon()
        {
            // Guards against calls that arrive before Start has cached the image; the icon is
            // drawn from onPlayState once Start runs.
            if (playPauseTargetImage)
            {
                if (onPlayState)
                    playPauseTargetImage.sprite = pauseSprite;
                else
                    playPauseTargetImage.sprite = playSprite;
            }
        }

        /// <summary>
        /// Redraws only when the state actually changes, so repeated begin or end calls cost
        /// nothing.
        /// </summary>
        public void OnPlayBegin()
        {
            if (onPlayState == false)
            {
                onPlayState = true;
                UpdatePlayPauseIcon();
            }
        }

        public void OnPlayEnd()
        {
            if (onPlayState == true)
            {
                onPlayState = false;
                UpdatePlayPauseIcon();
            }
        }

        /// <summary>
        /// The letter switch is shown only for the Tr language, and the grid toggle only when the
        /// page has a postit model; the width is measured after these visibility changes.
        /// </summary>
        public void InitSectionState(EbExamplePageModel pageModel)
        {

            if (!App.Dm.LangDm.IsTr)
            {
                letterSwitchBtn.gameObject.SetActive(false);
            }

            var hasChildren = pageModel.vars.soundModeList.Contains(EbSpeakerMode.children);
            var hasPostit = pageModel.postitModel != null;
            gridToggleBtn.gameObject.SetActive(hasPostit);
            var rect = transform as RectTransform;
            // Forces both rect transforms to refresh so the widths read below reflect current
            // layout.
            this.buttonsHolder.ForceUpdateRectTransforms();
            rect.ForceUpdateRectTransforms();
            var rectSize = rect.sizeDelta;

            var activeObjects = new List<GameObject>(){ soundModeBtn.gameObject,  gridToggleBtn.gameObject,
            letterSwitchBtn.gameObject, playModeToggleBtn.gameObject, soundSettingsButton.gameObject};
            // Starts with a 10 px margin and adds each visible button's width plus a 10 px gap;
            // for example, visible buttons 80 and 60 wide give 10 + 90 + 70 = 160.
            var activeWidth = 10f;
            foreach (GameObject it in activeObjects)
            {
                if (it.activeSelf)
                {
                    var itRect = it.GetComponent<RectTransform>();

                    activeWidth += (10f + itRect.rect.width);
                }
            }

            // The holder's x offset is added to the button widths; in the example above, an offset
            // of 20 makes the strip 180 wide, and only the width is changed.
            var totalWidth = activeWidth + buttonsHolder.anchoredPosition.x;
            rectSize.x = totalWidth;
            rect.sizeDelta = rectSize;

        }

        void UpdateRectSize()
        {
        }

    }
}
