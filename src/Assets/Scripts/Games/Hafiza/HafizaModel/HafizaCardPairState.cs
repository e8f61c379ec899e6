/*
 * State of a card pair: found, half open or closed.
 */
namespace Assets.Scripts.Games.Hafiza.HafizaModel {
    public enum HafizaCardPairState {
        Found, HalfOpen, Close
    }
}
