/*
 * Pairs a word's text with its order index.
 */
namespace Assets.Scripts.Games.SearchPuzzle.gameModel {
    public struct SPWordText {
        public int orderIndex;
        public string text;
    }
}
