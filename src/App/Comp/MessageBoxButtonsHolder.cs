/*
 * Manages the message box's button row: four fixed buttons (Ok, Cancel, Yes, No) and any number of
 * text buttons cloned from a template. Awake maps each fixed button to its enum value and wires
 * its click to parentView.OnBtnClick with that value cast to int. Custom buttons report their
 * zero-based index instead. UpdateVisible picks which fixed buttons show. ShowCustomButtons hides
 * them all, swaps the layout group between horizontal and vertical, and rebuilds the custom
 * buttons. Every click reaches back through parentView, so that field must be set before any click
 * arrives.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.Utils.Display;
using UnityEngine;
using UnityEngine.UI;

namespace App.Comp
{
    public class MessageBoxButtonsHolder : MonoBehaviour
    {
        public Button btnOk;
        public Button btnCancel;
        public Button btnYes;
        public Button btnNo;
        public Button customBtnPrefab;
        /// <summary>
        /// Filled in Awake; its keys decide which integer each fixed button reports and which
        /// buttons UpdateVisible and ShowCustomButtons toggle.
        /// </summary>
        Dictionary<MessageBoxBtnType, Button> btnList;
        public MessageBoxView parentView;
        /// <summary>
        /// Holds the clones made by the last ShowCustomButtons call; it is created on the first
        /// call and passed to ClearViewList on later ones.
        /// </summary>
        List<Button> customButtonList;

        public HorizontalLayoutGroup horizontalGroup;
        public VerticalLayoutGroup verticalGroup;

        void Awake()
        {
            btnList = new Dictionary<MessageBoxBtnType, Button>();
            btnList[MessageBoxBtnType.Cancel] = btnCancel;
            btnList[MessageBoxBtnType.Ok] = btnOk;
            btnList[MessageBoxBtnType.Yes] = btnYes;
            btnList[MessageBoxBtnType.No] = btnNo;

            foreach (var item in btnList)
            {
                // The foreach variable is scoped per iteration, so each listener captures its own
                // key rather than the last one.
                item.Value.onClick.AddListener(() =>
                {
                    parentView.OnBtnClick((int)item.Key);
                });
            }
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        /// <summary>
        /// Runs as a coroutine started by MessageBoxView, so any work after a yield happens in a
        /// later frame than the caller's own code.
        /// </summary>
        public IEnumerator ShowCustomButtons(string[] optTexts, bool horizontalButtonLayout = true)
        {
            gameObject.SetActive(true);
            foreach (var item in btnList)
            {
                item.Value.gameObject.SetActive(false);
            }

            if (horizontalButtonLayout)
            {
                if (verticalGroup != null)
                {
                    Destroy(verticalGroup);
                    // Destroy only takes effect at the end of the frame; waiting lets the
                    // replacement layout group be added to the same object after the old one is
                    // gone.
                    yield return new WaitForEndOfFrame();
                }

                if (horizontalGroup == null)
                {
                    horizontalGroup = gameObject.AddComponent<HorizontalLayoutGroup>();
                    horizontalGroup.childControlWidth = true;
                    horizontalGroup.childControlHeight = true;
                    horizontalGroup.childForceExpandHeight = true;
                    horizontalGroup.childForceExpandWidth = false;
                    horizontalGroup.padding = new RectOffset(6, 6, 0, 0);
                }
                else
                {
                    horizontalGroup.enabled = true;
                }
            }
            else
            {
                Destroy(horizontalGroup);
                yield return new WaitForEndOfFrame();
                if (verticalGroup == null)
                {
                    verticalGroup = gameObject.AddComponent<VerticalLayoutGroup>();
                    verticalGroup.childForceExpandWidth = true;
                    verticalGroup.childForceExpandWidth = false;
                    verticalGroup.spacing = 13.0f;
                    verticalGroup.childAlignment = TextAnchor.LowerCenter;
                    verticalGroup.padding = new RectOffset(6, 6, 6, 6);
                }
            }

            var i = 0;
            if (customButtonList != null)
            {
                customButtonList.ClearViewList();
            }
            else
            {
                customButtonList = new List<Button>();
            }

            foreach (var item in optTexts)
            {
                var newBtn = Instantiate(customBtnPrefab, transform, false);
                newBtn.gameObject.SetActive(true);
                newBtn.GetComponentInChildren<Text>().text = item;
                // The copy is needed because i is shared by every closure; without it each button
                // would report the final count, for example 3 for three options.
                var _index = i;
                newBtn.onClick.AddListener(() =>
                {
                    parentView.OnBtnClick(_index);
                });

                customButtonList.Add(newBtn);
                // Unity's bool test on a component is false once it has been destroyed, so after
                // the vertical branch has destroyed horizontalGroup the 72-unit minimum height is
                // skipped. Each clone must carry a LayoutElement or this line throws.
                if (horizontalGroup)
                {
                    newBtn.GetComponent<LayoutElement>().minHeight = 72;
                }

                i++;
            }

            // The template sits under this same transform and is hidden after cloning; each clone
            // is activated explicitly above, so a hidden template still yields visible buttons.
            customBtnPrefab.gameObject.SetActive(false);

            transform.GetComponent<RectTransform>().ForceUpdateRectTransforms();
        }

        public void UpdateVisible(MessageBoxBtnType[] visibleButtons)
        {
            // A null or empty array hides the whole holder, which is how info messages show no
            // buttons at all.
            if (visibleButtons == null || visibleButtons.Count() == 0)
            {
                gameObject.SetActive(false);
                return;
            }
            else
            {
                gameObject.SetActive(true);
            }

            // Only the four fixed buttons are toggled here; clones in customButtonList keep
            // whatever state they had.
            foreach (var item in btnList)
            {
                if (visibleButtons.Contains(item.Key))
                {
                    item.Value.gameObject.SetActive(true);
                }
                else
                {
                    item.Value.gameObject.SetActive(false);
                }
            }
        }
    }
}
