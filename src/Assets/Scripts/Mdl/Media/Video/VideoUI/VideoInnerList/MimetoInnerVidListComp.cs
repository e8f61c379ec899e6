/*
 * Builds, once, a list of items for the video content related to a node, then on each InitComp
 * call refreshes the info section and moves the selection highlight to the item for the given
 * content. Clicking an item asks the IMimetoPlayer to load that item's scene node. The player
 * reference comes from the first InitComp call only and is dropped in OnDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video.Core;
using Lms.Dm;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI.VideoInnerList
{
    public class MimetoInnerVidListComp : MonoBehaviour
    {
        public MimetoVideoInnerInfoHolder infoSection;
        public MimetoInnerVidListItem listItemPrefab;
        public RectTransform scrollContent;
        IMimetoPlayer target;
        /// <summary>
        /// Guards InitListItems, so later InitComp calls reuse the items and the player from the
        /// first call.
        /// </summary>
        bool listGenerateOnce;
        List<MimetoInnerVidListItem> itemList;
        MimetoInnerVidListItem selectedItemView;
        public void InitComp(LmsContentNode lmsContent , IMimetoPlayer mimeToScene)
        {
            if (!listGenerateOnce)
            {
                listGenerateOnce = true;
                target = mimeToScene;
                InitListItems(lmsContent) ;


            }

            if (infoSection)
            {

                infoSection.UpdateViewFields(lmsContent);
            }
            // The new item is selected before the old one is deselected. Passing the same content
            // again changes nothing.
            var selectedItem = itemList.SingleOrDefault(x => x.contentNode == lmsContent);
            if (selectedItem != selectedItemView)
            {
                selectedItem.SelectAction();
                if (selectedItemView)
                {
                    selectedItemView.DeselectAction();
                }
                selectedItemView = selectedItem ;
            }

        }

        /// <summary>
        /// Only related nodes whose scene type is video get an item, but count advances for every
        /// node. A non-video node at index 1 therefore yields names with _0_ and then _2_.
        /// </summary>
        void InitListItems(LmsContentNode lmsContent) {
            itemList = new List<MimetoInnerVidListItem>();
            var list = LmsDataService.ins.treeDm.GetRelatedContentList(lmsContent);

            var count = 0;
            // The template is deactivated so it doesn't show; each copy is activated after it is
            // instantiated.
            listItemPrefab.gameObject.SetActive(false);
            foreach (var item in list)
            {
                var model = item;
                if (model.sceneNode.GetSceneType() == SceneType.LmsContentVideo) {
                    // Passing false as worldPositionStays places the copy by its local layout
                    // values under scrollContent.
                    MimetoInnerVidListItem _vw = Instantiate(listItemPrefab, scrollContent, false);
                    _vw.gameObject.SetActive(true);
                    _vw.InitView(model);
                    _vw.name = item.sceneNode.key + "_" + count + "_item";

                    _vw.GetComponent<Button>().onClick.AddListener(() => {
                        ListItemClickAction(_vw, model);
                    });

                    itemList.Add(_vw);
                   
                }
                count ++ ;
            }
        }

        void ListItemClickAction(MimetoInnerVidListItem itemView, LmsContentNode contentDm)
        {
            target.UpdateSceneDm(contentDm.sceneNode );

        }

        void OnDestroy()
        {
            target = null ;
        }

    }
}
