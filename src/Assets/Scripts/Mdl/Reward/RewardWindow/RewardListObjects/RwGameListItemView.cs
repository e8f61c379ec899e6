/*
 * One game row showing the game's title and its coin count from the game registration.
 */
using App.EvneMex;
using App.Dm;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Reward.RewardWindow.RewardListObjects
{
    public class RwGameListItemView : MonoBehaviour
    {
        public Text label;
        public Text diamondLabel;
        public Sprite infoDiamond;
        public Image diamondIcon;
        
        public void InitView(SceneGroupDm itemDm, GameRegDm gameReg)
        {
            label.text = itemDm.title;

            var coinCount = 0;
            // The game is matched by its enum member name. The two listed games count Info coins
            // and switch the icon to infoDiamond. Every other game counts Skill coins and keeps
            // the prefab's icon.
            if (itemDm.name == GameName.bilgiYarismasi.ToString() ||
                itemDm.name == GameName.cumleKurma.ToString())
            {
                diamondIcon.sprite = infoDiamond;
                coinCount = gameReg.rewardEntity.GetCointCount(global::RewardDm.CoinType.Info);
            }
            else
            {
                coinCount = gameReg.rewardEntity.GetCointCount(global::RewardDm.CoinType.Skill);
            }
            diamondLabel.text = coinCount.ToString();
        }
    }
}
