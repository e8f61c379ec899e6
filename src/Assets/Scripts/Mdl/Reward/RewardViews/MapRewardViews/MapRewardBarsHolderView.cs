/*
 * Fills two map labels with the Info and Skill coin counts from the common entity held by the
 * RewardService singleton. Awake does nothing, so the labels stay as authored until another
 * component calls InitViewFields. After that, the labels keep those values until InitViewFields is
 * called again.
 */
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Mdl.Reward.RewardDm;
using RewardDm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Reward.RewardViews.MapRewardViews
{
    public class MapRewardBarsHolderView : MonoBehaviour
    {
        public Text infoCoinText;
        public Text skillCoinText;

        private void Awake()
        {
        }

        public void InitViewFields()
        {
            var data = RewardService.ins.commontEntity;
            
            infoCoinText.text = data.GetCointCount(CoinType.Info).ToString();
            skillCoinText.text = data.GetCointCount(CoinType.Skill).ToString();
        }

        private void SetFieldValue(Text target, CoinType coin)
        {
            
        }
    }
}
