/*
 * Integer x and y cell coordinates on the search puzzle grid.
 */
namespace Assets.Scripts.Games.SearchPuzzle.gameModel {
    public struct GridPos{
        public int x;
        public int y;
    }
}
