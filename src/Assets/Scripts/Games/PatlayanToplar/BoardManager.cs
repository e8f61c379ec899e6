/*
 * Builds and maintains the grid of coloured tiles for the tile-popping game. Start publishes the
 * static Instance, measures one tile sprite for grid spacing and fills an xSize by ySize array
 * with random prefabs. Tiles read this same array through Instance. After a group explodes they
 * call CheckForEmptyColumns, which slides the remaining columns left, and then CheckGameOver,
 * which reports a loss once no two same-coloured tiles touch. lastNonEmptyColIndex shrinks as
 * columns are removed and bounds the column scans.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Assets.Scripts.Games.PatlayanToplar
{
    public class BoardManager : MonoBehaviour
    {
        public static BoardManager Instance;
        public List<GameObject> tilePrefabs = new List<GameObject>();
        public GameObject tile;
        public int xSize;
        public int ySize;
        public Tile[,] board;
        public Vector2 tileOffset;
        /// <summary>
        /// Highest column index that may still hold tiles; every column to its right is empty after
        /// shifting.
        /// </summary>
        private int lastNonEmptyColIndex;
        void Start()
        {
            // Each newly instantiated board overwrites Instance, and tiles created below can
            // already read it.
            Instance = GetComponent<BoardManager>();
            // World size of one tile sprite, used as grid spacing for placement, column shifts and
            // falling tiles.
            tileOffset = tile.GetComponent<SpriteRenderer>().bounds.size;
            CreateBoard();
        }

        private void CreateBoard()
        {
            board = new Tile[xSize, ySize];
            lastNonEmptyColIndex = board.GetLength(0) - 1;

            float posX = transform.position.x;
            float posY = transform.position.y;
            for (int xIndex = 0; xIndex < xSize; xIndex++)
            {
                for (int yIndex = 0; yIndex < ySize; yIndex++)
                {
                    // Index 0 is the bottom-left cell. For example, cell (2,3) lands at 2 tile
                    // widths right and 3 tile heights up, so a growing y goes upward.
                    GameObject go = Instantiate(tilePrefabs[Random.Range(0, tilePrefabs.Count)],
                        new Vector3(posX + (tileOffset.x * xIndex), posY + (tileOffset.y * yIndex), 0), tile.transform.rotation);
                    Tile tileScript = go.GetComponent<Tile>();
                    board[xIndex, yIndex] = tileScript;
                    tileScript.x = xIndex;
                    tileScript.y = yIndex;
                    // Parenting to the board means destroying the level object also destroys every
                    // tile.
                    go.transform.parent = transform;
                }
            }
        }

        /// <summary>
        /// Stops at the first tile that has an equal-coloured orthogonal neighbour. A board with no
        /// such pair, including an all-empty one, falls through to a loss.
        /// </summary>
        public void CheckGameOver()
        {
            Debug.Log("CheckGameOver");
            bool[,] visitedArray = new bool[board.GetLength(0), board.GetLength(1)];
            for (int x = 0; x < board.GetLength(0); x++)
            {
                for (int y = 0; y < board.GetLength(1); y++)
                {
                    if (visitedArray[x, y] == false)
                    {
                        visitedArray[x, y] = true;
                        Tile currentTile = board[x, y];
                        // Null cells are tiles that have already exploded.
                        if (currentTile == null)
                        {
                            continue;
                        }

                        if (currentTile.left != null && currentTile.left.color == currentTile.color ||
                            currentTile.right != null && currentTile.right.color == currentTile.color ||
                            currentTile.above != null && currentTile.above.color == currentTile.color ||
                            currentTile.below != null && currentTile.below.color == currentTile.color)
                        {
                            return;
                        }
                    }
                }
            }

            // This path always reports a loss.
            PatlayanToplarGameManager.Instance.GameOver(false);
        }

        public void DeselectAllTiles()
        {
            for (int x = 0; x < lastNonEmptyColIndex + 1; x++)
            {
                for (int y = 0; y < board.GetLength(1); y++)
                {
                    if (board[x, y] != null)
                    {
                        board[x, y].Deselect();
                    }
                }
            }
        }

        /// <summary>
        /// Because tiles fall to the bottom, a column counts as empty when its bottom cell is null.
        /// For example, with columns 0–4 and column 1 empty, columns 2–4 move to 1–3 in both the
        /// array and world position, their x values drop by one, and lastNonEmptyColIndex becomes
        /// 3.
        /// </summary>
        public void CheckForEmptyColumns()
        {
            bool foundEmpty = false;
            int x = 0;
            while (x < lastNonEmptyColIndex + 1)
            {
                if (board[x, 0] == null)
                {
                    foundEmpty = true;

                    for (int i = x + 1; i < lastNonEmptyColIndex + 1; i++)
                    {
                        for (int j = 0; j < board.GetLength(1); j++)
                        {
                            if (board[i, j] != null)
                            {
                                board[i - 1, j] = board[i, j];
                                board[i, j] = null;
                                board[i - 1, j].x--;
                                board[i - 1, j].transform.position -= new Vector3(tileOffset.x, 0f, 0f);
                            }
                        }
                    }
                    lastNonEmptyColIndex--;
                }

                // Content that has just moved into column x is not rechecked on this pass, so the
                // scan restarts from 0 after any removal. It ends after one full pass that finds
                // nothing empty.
                if (x == lastNonEmptyColIndex && foundEmpty == true)
                {
                    foundEmpty = false;
                    x = 0;
                }
                else
                {
                    x = x + 1;
                }
            }
        }
    }
}
