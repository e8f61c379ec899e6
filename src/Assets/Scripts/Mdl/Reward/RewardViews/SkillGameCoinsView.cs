/*
 * Shows the Skill coin count on a TextMeshPro label. UpdateField changes the label only when the
 * field name matches the Skill coin's name. UpdateFields reads from the new entity only.
 */
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Mdl.Reward.RewardDm;
using RewardDm;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Reward.RewardViews
{
    public class SkillGameCoinsView : MonoBehaviour, IRewardView, IViewNode
    {
        public TextMeshProUGUI skillCoinText;

        public void UpdateField(string fieldName, int count)
        {
            if(fieldName == CoinType.Skill.Name())
                skillCoinText.text = count.ToString();
        }
        
        public void UpdateFields(RewardEntity newEntity, RewardEntity oldEntity)
        {
            var count = 0;
            // A missing Skill key leaves count at 0, so the label shows "0".
            newEntity.coins.TryGetValue(CoinType.Skill, out count);
            skillCoinText.text = count.ToString();
        }
    }
}
