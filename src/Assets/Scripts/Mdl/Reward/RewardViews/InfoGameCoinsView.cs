/*
 * Shows the Info coin count on one label, which may be either a legacy UI Text or a TextMeshPro
 * text. UpdateField reacts only when the field name equals the Info coin's name. UpdateFields
 * reads the count from the new entity's coin dictionary and ignores the old entity. Both paths
 * write the label through SetLabelText.
 */
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Mdl.Reward.RewardDm;
using RewardDm;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Reward.RewardViews
{
    public class InfoGameCoinsView : MonoBehaviour, IRewardView, IViewNode
    {
        public Text             infoCoinText;
        public TextMeshProUGUI  infoCoinProText;

        public void UpdateField(string fieldName, int count)
        {
            if (fieldName == CoinType.Info.Name())
                SetLabelText(count);
        }
        
        public void UpdateFields(RewardEntity newEntity, RewardEntity oldEntity)
        {
            var count = 0;
            // TryGetValue leaves count at 0 when there is no Info key, so the label shows "0".
            newEntity.coins.TryGetValue(CoinType.Info, out count);
            SetLabelText(count);
        }

        private void SetLabelText(int count)
        {
            // Unity's bool check on a component is false when the field is unassigned or
            // destroyed, so the TextMeshPro label is used instead.
            if (infoCoinText)
            {
                infoCoinText.text = count.ToString();
            }
            else
            {
                infoCoinProText.text = count.ToString();
            }
        }
    }
}
