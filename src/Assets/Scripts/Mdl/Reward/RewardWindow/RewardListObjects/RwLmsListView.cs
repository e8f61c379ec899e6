/*
 * Rebuilds the chapter sub-list for one LMS group each time it is opened. It loads the group's
 * content tree through LmsDataService and adds one content row per chapter. Each row gets the
 * chapter's registration, looked up by chapter name in the group registration. The regData
 * parameter is not read here.
 */
using System.Collections.Generic;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Utils.Display;
using Assets.Scripts.Mdl.Lms.Services;
using Lms.Dm;
using UnityEngine;

namespace Assets.Scripts.Mdl.Reward.RewardWindow.RewardListObjects
{
    public class RwLmsListView : MonoBehaviour
    {
        public RectTransform                                holder;
        public RWLmsContentListItemView                     contentListItemPrefab;
        public List<RWLmsContentListItemView> viewList;

        public void InitView(SceneGroupDm subDm, RegModelHolder regData, global::App.Dm.LmsRegDm lmsReg)
        {
            // Rows from the previously opened group are handed to ViewListUtils.ClearViewList
            // before the new list is built.
            if (viewList != null)
                ViewListUtils.ClearViewList(viewList);
            viewList   = new List<RWLmsContentListItemView>();
            LmsDataService.ins.InitLmsDm(subDm.name);
            var treeDm = LmsDataService.ins.treeDm;
            foreach (var chapter in treeDm.chapters)
            {
                var listItem = Instantiate(contentListItemPrefab, holder, false);
                listItem.gameObject.SetActive(true);
                // The content row accepts a null chapter registration and then shows just the
                // title.
                var regDm = lmsReg.GetChapterDm(chapter.Name);
                listItem.InitView(chapter, regDm);
                viewList.Add(listItem);
            }
            // The template is hidden after cloning, and each clone has already been activated
            // explicitly.
            contentListItemPrefab.gameObject.SetActive(false);
            // The tree is released once every chapter row has been created.
            treeDm.Destroy();
        }
    }
}
