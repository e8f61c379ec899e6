/*
 * Serializable side of a puzzle piece: top, bottom, left or right.
 */
namespace Assets.Scripts.Games.JigsawPuzzle.gameModel {
    [System.Serializable]
    public enum PuzzleEdgeType {
        Top,
        Bottom,
        Left,
        Right
    }
}
