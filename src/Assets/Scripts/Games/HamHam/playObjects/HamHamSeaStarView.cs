/*
 * Fades the sea star's sprite to transparent over 0.4 seconds when it is hit. When the fade
 * completes, its HamHamFishView is removed from the scene's fish generator.
 */
using App.Dm;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.HamHam.gameModel;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Games.HamHam.playObjects
{
    public class HamHamSeaStarView : MonoBehaviour
    {
        public SpriteRenderer img;

        public void OnHit()
        {
            img.DOFade(0, 0.4f).OnComplete(() =>
            {
                HamHamPlayScene.ins.fishGenerator.RemoveFish(this.gameObject.GetComponent<HamHamFishView>());
            });
        }

    }
}
