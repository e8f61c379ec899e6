/*
 * Difficulty tag for crossword words; None is the zero default.
 */
namespace Assets.Scripts.Games.Crossword {
    public enum WordDifficulty {
        None,
        Easy,
        Medium,
        Hard
    }
}
