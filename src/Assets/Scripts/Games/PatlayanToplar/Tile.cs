/*
 * One clickable coloured cell of the tile-popping board. A first click selects the tile and
 * flood-fills its same-coloured orthogonal neighbours through recursive FindAdjacentTiles, using
 * isSelected as the visited mark. If the group has at least one neighbour, the score rises by 25
 * per neighbour, every tile in the group explodes, and BoardManager then compacts columns and
 * checks for game over. The board array is fetched lazily from BoardManager.Instance. The
 * neighbour properties index it with x and y, which BoardManager and MakeAboveTilesFallDown keep
 * in step with each tile's cell.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Games.PatlayanToplar
{
    public class Tile : MonoBehaviour
    {
        /// <summary>
        /// Serves both as the highlight state and as the flood fill's visited flag.
        /// </summary>
        private bool isSelected;
        public TileColor color;
        private SpriteRenderer render;
        private ParticleSystem particleEfect;
        private ExplodeEfect explodeEfect;
        public int x;
        public int y;

        /// <summary>
        /// Tiles collected by the flood fill; the clicked tile itself is not added.
        /// </summary>
        private List<Tile> sameColorNeighbors;
        private Tile[,] board;

        /// <summary>
        /// Each neighbour property returns null past the array edge or where the cell is empty. y
        /// grows upward and x to the right, matching BoardManager's placement.
        /// </summary>
        public Tile above
        {
            get
            {
                return y + 1 < board.GetLength(1) ? board[x, y + 1] : null;
            }
        }
        public Tile below
        {
            get
            {
                return y - 1 >= 0 ? board[x, y - 1] : null;
            }
        }
        public Tile left
        {
            get
            {
                return x - 1 >= 0 ? board[x - 1, y] : null;
            }
        }
        public Tile right
        {
            get
            {
                return x + 1 < board.GetLength(0) ? board[x + 1, y] : null;
            }
        }

        /// <summary>
        /// Mid-grey tint shown while a tile is selected.
        /// </summary>
        private static Color selectedColor = new Color(0.5f, 0.5f, 0.5f, 1);

        public enum TileColor
        {
            None,
            Red,
            Purple,
            Green,
            Grey,
            Yellow
        }

        void Awake()
        {
            render = GetComponent<SpriteRenderer>();
            sameColorNeighbors = new List<Tile>();
            explodeEfect = GetComponent<ExplodeEfect>();
        }

        void Start()
        {
        }

        void Update()
        {
            // Until this first runs, board is null and the neighbour properties would fail.
            if (board == null)
            {
                board = BoardManager.Instance.board;
            }
        }

        private void OnMouseDown()
        {
            Debug.Log("OnMouseDown");
            // Clicks on a tile without a sprite are ignored.
            if (render.sprite == null)
            {
                Debug.Log("OnMouseDown render.sprite == null return");
                return;
            }

            // Clicking a selected tile again clears the highlight from it and from the listed
            // neighbours.
            if (isSelected == true)
            {
                Debug.Log("OnMouseDown isSelected");
                Deselect();
                foreach (Tile tile in sameColorNeighbors)
                {
                    tile.Deselect();
                }
            }
            else
            {
                Debug.Log("OnMouseDown not isSelected");
                Select();
                FindNeighborTiles();
                // A lone tile finds no neighbours, is deselected inside FindNeighborTiles and
                // nothing else happens. A group of 4 tiles has 3 neighbours and scores 75.
                if (sameColorNeighbors.Count > 0)
                {
                    Debug.Log("OnMouseDown sameColorNeighbors.Count > 0");
                    PatlayanToplarGameManager.Instance.UpdateScore(sameColorNeighbors.Count * 25);
                    foreach (Tile tile in sameColorNeighbors)
                    {
                        // Neighbours explode first and the clicked tile last. Column compaction
                        // runs before the game-over check so that the check sees the final layout.
                        tile.Explode();
                    }
                    Explode();
                    BoardManager.Instance.CheckForEmptyColumns();
                    BoardManager.Instance.CheckGameOver();
                    PatlayanToplarGameManager.Instance.PlaySFX(PatlayanToplarGameManager.PatlayanToplarSFX.BubblePop);
                }
            }
        }

        public void Deselect()
        {
            isSelected = false;
            render.color = Color.white;
        }

        public void Select()
        {
            isSelected = true;
            render.color = selectedColor;
        }

        public void Explode()
        {
            // The cell is cleared first so that tiles above can drop into it.
            board[x, y] = null;
            MakeAboveTilesFallDown();
            // Unity destroys the object at the end of the frame, so calling the effect afterwards
            // still works.
            Destroy(gameObject);
            explodeEfect.GetEffect();

        }

        /// <summary>
        /// Moves every tile above this cell down one row, in both the array and world space, and
        /// decrements its y. For example, if the tile at y=1 explodes, the tile at y=2 moves to 1
        /// and the one at 3 moves to 2. Empty cells are skipped.
        /// </summary>
        private void MakeAboveTilesFallDown()
        {
            Vector2 tileOffset = BoardManager.Instance.tileOffset;
            for (int i = y + 1; i < board.GetLength(1); i++)
            {
                Debug.Log("MakeAboveTilesFallDown X,Y=" + x + " " + y);
                if (i - 1 >= 0 && board[x, i] != null)
                {
                    board[x, i].transform.position -= new Vector3(0, tileOffset.y, 0);
                    board[x, i].y = board[x, i].y - 1;
                    board[x, i - 1] = board[x, i];
                    board[x, i] = null;
                }
            }
        }

        /// <summary>
        /// The clicked tile is already selected, so the fill never adds it back into the list.
        /// </summary>
        public List<Tile> FindNeighborTiles()
        {
            FindAdjacentTiles(this, board, sameColorNeighbors);
            foreach (Tile tile in sameColorNeighbors)
            {
                Debug.Log(tile.x + "," + tile.y + " " + tile.color);
            }
            if (sameColorNeighbors.Count == 0)
            {
                Deselect();
            }
            return sameColorNeighbors;
        }

        private void FindAdjacentTiles(Tile currentTile, Tile[,] board, List<Tile> foundNeighbors)
        {
            Debug.Log("FindAdjacentTiles x=" + x + ",y=" + y);
            // Selecting before recursing marks the tile as visited, which stops the fill from
            // looping around a cycle of equal colours. Recursion depth grows with the group size.
            if (currentTile.left != null && currentTile.left.color == currentTile.color &&
                !currentTile.left.isSelected)
            {
                currentTile.left.Select();
                foundNeighbors.Add(currentTile.left);
                FindAdjacentTiles(currentTile.left, board, foundNeighbors);
            }
            if (currentTile.right != null && currentTile.right.color == currentTile.color &&
                !currentTile.right.isSelected)
            {
                currentTile.right.Select();
                foundNeighbors.Add(currentTile.right);
                FindAdjacentTiles(currentTile.right, board, foundNeighbors);
            }
            if (currentTile.above != null && currentTile.above.color == currentTile.color &&
                !currentTile.above.isSelected)
            {
                currentTile.above.Select();
                foundNeighbors.Add(currentTile.above);
                FindAdjacentTiles(currentTile.above, board, foundNeighbors);
            }
            if (currentTile.below != null && currentTile.below.color == currentTile.color &&
                !currentTile.below.isSelected)
            {
                currentTile.below.Select();
                foundNeighbors.Add(currentTile.below);
                FindAdjacentTiles(currentTile.below, board, foundNeighbors);
            }
        }
    }

}
