/*
 * One row in the top-level LMS group list. It shows the group title, the Info coin count from the
 * group registration, and star progress taken from the completed ratio of the group's content
 * tree. The registration and group are kept in fields so RewardWindowListManager.OpenSubList can
 * read them when the row is clicked.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Reward.RewardWindow.RewardListObjects.subObjects;
using Lms.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Reward.RewardWindow.RewardListObjects
{
    public class RWLmsListItemView : MonoBehaviour
    {
        public Text label;
        public RwStarProgressView starProgressView;
        public Text diamondCountLabel;
        public global::App.Dm.LmsRegDm reg;
        public SceneGroupDm groupDm;
        
        public void InitView(SceneGroupDm itemDm, global::App.Dm.LmsRegDm reg)
        {
            label.text = itemDm.title;
            this.reg = reg;
            this.groupDm = itemDm;
            var regCore = reg.GetRawardEntity();
            // The tree is loaded into the shared LmsDataService for this group's name and read
            // back from the service right after.
            LmsDataService.ins.InitLmsDm(itemDm.name);
            var treeDm = LmsDataService.ins.treeDm;
            var infoCount = regCore.GetCointCount(global::RewardDm.CoinType.Info);
            var progress = treeDm.GetCompletedRatio();
            // Ratios of 0.9 and above are drawn as three full stars.
            if (progress >= 0.9f)
                progress = 1f;
            starProgressView.SetProgress(progress);
            diamondCountLabel.text = infoCount.ToString();
            
            // The tree is released once the row is filled. RwLmsListView loads it again when the
            // sub-list opens.
            treeDm.Destroy();
        }

        private void OnDestroy()
        {
            this.reg = null;
            this.groupDm = null;
        }
    }
}
