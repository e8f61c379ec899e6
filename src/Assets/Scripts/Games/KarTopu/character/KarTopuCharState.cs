/*
 * Character states with spaced values: Hidden 100, Ready 200, Shooted 300.
 */
namespace Assets.Scripts.Games.KarTopu.character {
    public enum KarTopuCharState {
        Hidden = 100,
        Ready = 200,
        Shooted = 300
    }
}
