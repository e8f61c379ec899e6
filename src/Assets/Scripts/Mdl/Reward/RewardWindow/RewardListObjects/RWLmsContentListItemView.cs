/*
 * One row in a group's chapter sub-list. It shows the chapter group's title and, when a
 * registration exists, star progress and the Info coin count.
 */
using Assets.Scripts.Mdl.Reward.RewardWindow.RewardListObjects.subObjects;
using Lms.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Reward.RewardWindow.RewardListObjects
{
    public class RWLmsContentListItemView : MonoBehaviour
    {
        public Text label;
        public RwStarProgressView starProgressView;
        public Text diamondCountLabel;
        
        public void InitView(LmsContentChapter dm, global::App.Dm.LmsChapterRegDm reg)
        {
            label.text = dm.groupDm.title;
            
            // With a null registration only the title is set, and the stars and count keep the
            // values the prefab came with.
            if (reg != null)
            {
                var entity = reg.GetRawardEntity();
                var progress = reg.GetChunkProgress();
                // Progress from 0.9 upward is shown as full. For example, 0.92 would otherwise
                // fill two stars and 76% of the third.
                if (progress >= 0.9f)
                    progress = 1f;
                var infoCount = entity.GetCointCount(global::RewardDm.CoinType.Info);
                starProgressView.SetProgress(progress);
                diamondCountLabel.text = infoCount.ToString();
            }
        }
    }
}
