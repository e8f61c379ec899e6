/*
 * The contract each egg type implements to apply its effect when it lands in the basket.
 */
namespace Assets.Scripts.Games.EggCatching.PlayObjects.Eggs
{
    public  interface IEggBehaviour
    {
        void OnHitBasket(ECBasketComp basketComp);
    }
}
