/*
 * Which screen a game shows: preparing, play, score or level screen.
 */
namespace Assets.Scripts.Games.Common.GameModel {
    public enum GameDisplayState {
        Preparing,
        PlayScreen,
        ScoreScreen,
        LevelScreen
    }
}
