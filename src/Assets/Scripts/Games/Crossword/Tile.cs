/*
 * One letter cell of a crossword: it holds its board coordinates, its word and its index in that
 * word, and an optional twin tile in a crossing word, and it finds its neighbours from the shared
 * board grid.
 */
using Assets.Scripts.Common.Extensions.GameObjectExt;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Games.Crossword
{
    public class Tile
    {
        public TileView view;
        public Word parent;
        public Tile intersectedTile;
        public int x, y;
        public char letter;
        public int index;
        private Tile[,] board;

        public Tile above
        {
            // The board is indexed [x, y] with y growing upward, so above is y + 1. Each neighbour
            // getter returns null past the grid edge.
            get => y + 1 >= board.GetLength(1) ? null : board[x, y + 1];
        }

        public Tile below
        {
            get => y - 1 < 0 ? null : board[x, y - 1];
        }

        public Tile right
        {
            get => x + 1 >= board.GetLength(0) ? null : board[x + 1, y];
        }

        public Tile left
        {
            get => x - 1 < 0 ? null : board[x - 1, y];
        }

        public Tile next
        {
            // next and prev walk the owning word's tile list by index rather than the board, and
            // return null past either end.
            get => index + 1 >= parent.tiles.Count ? null : parent.tiles[index + 1];
        }

        public Tile prev
        {
            get => index - 1 < 0 ? null : parent.tiles[index - 1];
        }

        public Tile(char letter)
        {
            this.letter = letter;
            // The board is read once here, so BoardManager.Instance must already hold it when
            // tiles are built.
            this.board = BoardManager.Instance.board;
        }

        public override string ToString()
        {
            return letter.ToString();
        }
    }
}
