/*
 * Runs a compact speaker-mode picker: the target button shows the chosen mode's sprite, and
 * clicking it fades in a holder that lists the other choices. Picking an item copies its sprite to
 * the target, hides that item, fades the holder out and raises onClick with the speaker mode
 * mapped from the item's list position. While open, Update counts down and closes the holder
 * automatically if nothing is picked.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Lms.Elifba.EbExample;

namespace Lms.Elifba.EbExample.ExampleParts
{
    public class EbSoundModeSelectUI : MonoBehaviour
    {
        

        public List<Button> imgList;
        public Button selectedItem;
        public int selectedIndex;

        public Button targetBtn;
        public RectTransform holder;

        public Dictionary<EbSpeakerMode, int> btnMap;
        public Action<EbSpeakerMode> onClick;

        /// <summary>
        /// Counts down only while the holder is open; OpenAction resets it to 4 seconds on each
        /// open.
        /// </summary>
        private float hideTimeout = 3;
        private CanvasGroup holderCG;

        private bool isOpen = false;
        void Start()
        {
            holderCG = holder.GetComponent<CanvasGroup>();

            // Maps modes to positions in imgList: 0 is teacher_children, 1 is teacher and 2 is
            // children, so the list must hold at least three buttons in that order.
            btnMap = new Dictionary<EbSpeakerMode, int>();
            btnMap[EbSpeakerMode.children] = 2;
            btnMap[EbSpeakerMode.teacher] = 1;
            btnMap[EbSpeakerMode.teacher_children] = 0;

            targetBtn.onClick.AddListener(OpenAction);

            var index = 0;
            foreach (var itm in imgList)
            {
                // Copies the loop counter so that each listener captures its own index rather than
                // the final value.
                int _index = index;
                itm.onClick.AddListener(() => ItemClickAction(_index));
                index++;
            }

            // Starts with item 0 (teacher_children) shown on the target, and the holder invisible
            // and not clickable.
            ChangeTargetImage(0);
            holderCG.alpha = 0f;
            holderCG.blocksRaycasts = false;
        }


        void ItemClickAction(int index){
            ChangeTargetImage(index);
            HideAction();
            // Finds the mode for the index by searching the map; an index with no entry gives the
            // enum's default value.
            onClick?.Invoke(btnMap.SingleOrDefault(x=> x.Value== index).Key);
        }

        void HideAction(){
            if(!isOpen){
                return;
            }
              isOpen = false;
            DOTweenModuleUI.DOFade(holderCG, 0f,1);
            holderCG.blocksRaycasts = false;
        }

        /// <summary>
        /// The chosen item is hidden from the holder and all the others are shown, so the list
        /// never offers the current choice.
        /// </summary>
        void ChangeTargetImage(int index)
        {
            selectedItem = imgList[index];
            targetBtn.GetComponent<Image>().sprite = selectedItem.GetComponent<Image>().sprite;
            selectedItem.gameObject.SetActive(false);
            foreach (var itm in imgList)
            {
                if (itm != selectedItem)
                {
                    itm.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// With the 4-second timeout set in OpenAction, the holder closes about four seconds after
        /// opening unless an item is picked first; the countdown pauses while the object is
        /// inactive.
        /// </summary>
        void Update()
        {
            if (isOpen && gameObject.activeInHierarchy)
            {
                hideTimeout -= Time.deltaTime;
                if (hideTimeout < 0)
                {
                    if(this.isOpen){
                        HideAction();
                    }
                }
            }
        }

        void OpenAction()
        {
            if(isOpen){
                return;
            }
            hideTimeout = 4;
             isOpen = true;
            // Resets alpha to 0 so the fade-in always starts from invisible; clicks are enabled
            // right away, not after the fade ends.
            holderCG.alpha = 0f;
            DOTweenModuleUI.DOFade(holderCG, 1f, 1);
            holderCG.blocksRaycasts = true;
        }

        
    }
}
