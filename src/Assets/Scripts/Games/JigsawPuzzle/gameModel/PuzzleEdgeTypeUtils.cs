/*
 * Maps an edge side to the facing side of the neighbor that shares it. Bottom becomes Top, Top
 * becomes Bottom, Left becomes Right, and any other value, including Right, becomes Left.
 */
namespace Assets.Scripts.Games.JigsawPuzzle.gameModel
{
    public static class PuzzleEdgeTypeUtils
    {
        public static PuzzleEdgeType GetRevetedEdge(this PuzzleEdgeType target)
        {
            if (target == PuzzleEdgeType.Bottom) return PuzzleEdgeType.Top;
            if (target == PuzzleEdgeType.Top) return PuzzleEdgeType.Bottom;
            if (target == PuzzleEdgeType.Left) return PuzzleEdgeType.Right;
            return PuzzleEdgeType.Left;
        }
    }
}
