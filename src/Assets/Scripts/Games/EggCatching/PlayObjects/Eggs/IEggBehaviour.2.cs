namespace Assets.Scripts.Games.EggCatching.PlayObjects.Eggs {
    /// <summary>
    /// Receives the basket component the egg hit.
    /// </summary>
    public interface IEggBehaviour {
        void OnHitBasket(ECBasketComp basketComp);
    }
}
