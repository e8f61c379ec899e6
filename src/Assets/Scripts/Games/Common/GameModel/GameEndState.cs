/*
 * Game outcome whose integer value carries the sign: win 1, draw 0, lose -1.
 */
namespace Assets.Scripts.Games.Common.GameModel {
    public enum GameEndState {
        Win = 1,
        Lose = -1,
        Draw = 0,
    }
}
