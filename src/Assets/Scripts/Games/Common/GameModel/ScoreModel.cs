/*
 * Holds a game's end state and score values, with the integer scores starting at zero.
 */
namespace Assets.Scripts.Games.Common.GameModel{
    public class ScoreModel{
        public GameEndState endState;
        public int score = 0;
        public int bonusScore = 0;
        public int totalScore = 0;
    }
}
