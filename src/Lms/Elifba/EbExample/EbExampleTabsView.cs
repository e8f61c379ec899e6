/*
 * Handles tab buttons that filter the example grid by group. Each button under the "buttons" child
 * takes a one-based tab number from the end of its name. Clicking a tab marks every grid button in
 * that group as selected and clears the others. It then shows the tab's image and, if the tab has
 * text and a label is assigned, the tab text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lms.Elifba.EbSound;
using Lms.Elifba.EbExample.ExampleParts;
using Lms.Elifba.EbParts;
using Lms.Elifba.EbParts.EbExampleButtons;

namespace Lms.Elifba.EbExample
{
    public class EbExampleTabsView : MonoBehaviour
    {
        public Button[] btnList;
        public Image tabImage;

        public Text label;
        // Start is called before the first frame update
        void Start()
        {
            // Replaces any list assigned in the Inspector with the Button components found under
            // the "buttons" child.
            btnList = transform.Find("buttons").GetComponentsInChildren<Button>();
            foreach (var itm in btnList)
            {
                itm.onClick.AddListener(delegate {
                    // Takes the text after the last underscore as the tab number, so a name like
                    // "tab_2" gives 2; a name whose last part is not an integer makes int.Parse
                    // throw when clicked.
                    var index = int.Parse(itm.name.Split('_').Last());
                    TabAction(index);
                });
            }
        }

        private void TabAction(int index)
        {

            // Assumes the current page is an EbExamplePageView; if it is not, the cast gives null
            // and the next line throws.
            var pageView = ElifbaPageManagerScene.instance.currentPageView as EbExamplePageView;
            EbExampleGridView gridView = pageView.gridView;
            EbExamplePageModel pageModel = pageView.model;
            List<EbExampleBaseButton> exButtons = gridView.buttonList;

            // Tab numbers start at 1 while groupList starts at 0; a tab with no matching group is
            // ignored.
            var tabIndex = index-1;
            if (tabIndex >= pageModel.exampleModel.groupList.Count)
                return;
            var tabModel = pageModel.exampleModel.groupList[tabIndex];
            foreach (var itm in exButtons)
            {
                // A button with no groups list is always deselected.
                if(itm.model.groups != null && itm.model.groups.Contains(tabModel.id))
                {
                    itm.GroupSelectAction(tabModel);
                }
                else
                {
                    itm.GroupDeSelectAction();
                }
            }

            // The sprite name falls back to "Gurup" plus the tab number when the group defines no
            // image.
            var imgName = "Gurup" + index;
            if (!string.IsNullOrEmpty(tabModel.img))
            {
                imgName = tabModel.img;
            }
            var tabImg = EbAssetProvider.current.LoadContentAsset<Sprite>(imgName);

            tabImage.sprite = tabImg;
            if (!string.IsNullOrEmpty(tabModel.text) && label != null)
            {
                label.text = tabModel.text;
            }
        }
    }
}
