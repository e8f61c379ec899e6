/*
 * An egg behaviour that rewards time. On hitting the basket it plays the gainTime sound, spawns
 * floating text "+:5" under the scene and adds five seconds to the round timer, all through the
 * scene's static instance.
 */
using Assets.Scripts.Games.Common.GameComps.ScoreIndicator;
using UnityEngine;

namespace Assets.Scripts.Games.EggCatching.PlayObjects.Eggs
{
    public class ECGainTimeEgg : MonoBehaviour, IEggBehaviour
    {
        public void OnHitBasket(ECBasketComp basketComp)
        {
            var scene = EggCatchingPlayScene.instance;
            scene.egg_sfx.Play("gainTime");
            var view = EggCatchingPlayScene.instance.basketComp;
            var textObjGo = scene.prefabProvider.Create<ScoreGain2DTextView>("ScoreGainText", scene.gameObject.transform);
            textObjGo.gameObject.SetActive(true);
            textObjGo.SetText("+:5");
            scene.timerView.AddSeconds(5);
        }
    }
}
