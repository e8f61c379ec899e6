/*
 * An egg behaviour that puts the basket into its exploding state when it hits the basket.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Games.EggCatching.PlayObjects.Eggs
{
    public class ECEggExplode : MonoBehaviour, IEggBehaviour
    {
        void Awake()
        {
        }

        void Start()
        {

        }

        public void OnHitBasket(ECBasketComp basketComp)
        {
            basketComp.BeginExplodeState();
        }

    }
}
