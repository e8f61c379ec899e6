/*
 * Marks one of three difficulty images as selected. The chosen image is dimmed, either by setting
 * its innerIcon child's CanvasGroup alpha to 0.6 or by fading the image to 0.4 over one second.
 * The previous choice is restored to full opacity. Start builds the list in reverse order, so
 * index 0 is btn_3 and index 2 is btn_1, and then selects index 0.
 */
using System.Collections.Generic;
using DG.Tweening;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.Games.Common.GameComps.DiffSelect
{
    public class DiffSelectButton : MonoBehaviour
    {
        /// <summary>
        /// -1 means nothing is selected yet, so the first Select skips the restore step.
        /// </summary>
        public int selectedIndex = -1;
        public bool hasInnerElement = true;

        List<Image> btnList;

        public Image btn_1;
        public Image btn_2;
        public Image btn_3;

        void Start()
        {
            btnList = new List<Image>
            {
                btn_3,
                btn_2,
                btn_1
            };

            Select(0);
        }

        private void Awake()
        {
        }

        /// <summary>
        /// btnList is built in Start, so Select needs Start to have run first.
        /// </summary>
        public void Select(int index)
        {
            // This check runs before clamping, so Select(5) while index 2 is selected clamps to 2,
            // restores that button and then dims it again.
            if (index == selectedIndex)
            {
                return;
            }

            if (index < 0)
            {
                index = 0;
            }
            else if (index > 2)
            {
                index = 2;
            }

            if (selectedIndex != -1)
            {
                var deselectedBtn = btnList[selectedIndex];
                if (hasInnerElement)
                {
                    deselectedBtn.gameObject.Child("innerIcon").GetComponent<CanvasGroup>().alpha = 1f;
                }
                else
                {
                    deselectedBtn.DOFade(1f, 1f);
                }
            }

            var selectedBtn = btnList[index];

            if (hasInnerElement)
            {
                selectedBtn.gameObject.Child("innerIcon").GetComponent<CanvasGroup>().alpha = 0.6f;
            }
            else
            {
                selectedBtn.DOFade(0.4f, 1f);
            }

            selectedIndex = index;
        }

        public void DeselectBtn()
        {

        }
    }
}
