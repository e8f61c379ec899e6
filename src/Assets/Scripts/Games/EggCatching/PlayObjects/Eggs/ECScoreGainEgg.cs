/*
 * An egg behaviour that adds scoreGainVal points through the scene's ScoreGainAction, which also
 * shows the gain above the basket.
 */
using Assets.Scripts.Games.Common.GameComps.ScoreIndicator;
using Assets.Scripts.Mdl.Reward;
using UnityEngine;

namespace Assets.Scripts.Games.EggCatching.PlayObjects.Eggs
{
    public class ECScoreGainEgg : MonoBehaviour, IEggBehaviour
    {

        public int scoreGainVal = 10;

        public void OnHitBasket(ECBasketComp basketComp)
        {
            Debug.Log("sdfgsd");
            EggCatchingPlayScene.instance.ScoreGainAction(this.scoreGainVal);
        }
    }

}
