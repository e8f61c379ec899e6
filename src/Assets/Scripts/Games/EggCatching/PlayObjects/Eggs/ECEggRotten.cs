/*
 * An egg behaviour that costs time. On hitting the basket it spawns red floating text "-:5" under
 * the scene and subtracts five seconds from the round timer, reaching everything through the
 * scene's static instance rather than the basket argument.
 */
using Assets.Scripts.Games.Common.GameComps.ScoreIndicator;
using UnityEngine;

namespace Assets.Scripts.Games.EggCatching.PlayObjects.Eggs
{
    public class ECEggRotten : MonoBehaviour, IEggBehaviour
    {
        public void OnHitBasket(ECBasketComp basketComp)
        {
            var scene = EggCatchingPlayScene.instance;
            var view = EggCatchingPlayScene.instance.basketComp;
            var textObjGo = scene.prefabProvider.Create<ScoreGain2DTextView>("ScoreGainText", scene.gameObject.transform);
            textObjGo.textComp.color = Color.red;
            textObjGo.gameObject.SetActive(true);
            textObjGo.SetText("-:5");
            scene.timerView.SubractSeconds(5);
        }
    }
}
