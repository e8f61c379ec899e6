/*
 * Eight grid word directions, four straight and four diagonal, valued 100 through 800.
 */
namespace Assets.Scripts.Games.SearchPuzzle.gameModel {
    public enum SPDirection {
        LeftToRight = 100,
        RightToLeft = 200,
        TopToBottom = 300,
        BottomToTop = 400,
        LeftBottom = 500,
        RightBottom = 600,
        TopRight = 700,
        TopLeft = 800
    }
}
