/*
 * Serializable edge bubble shape: Linear 0, Inner 1, Outher 2, so the default is Linear.
 */
namespace Assets.Scripts.Games.JigsawPuzzle.gameModel {
    [System.Serializable]
    public enum PuzzleBubbleDirecton {
        Inner = 1,
        Outher=2,
        Linear = 0
    }
}
