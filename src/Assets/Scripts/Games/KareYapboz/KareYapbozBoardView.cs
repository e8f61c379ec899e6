/*
 * Builds and runs a sliding-tile puzzle on a UI board. GenerateBlocks chooses a 3x3, 4x4 or 5x5
 * grid from the current difficulty and cuts the source sprite into square tiles. It places one
 * block per cell except row 0 of the last column, which starts empty, and then shuffles the board
 * with MixBlocks. Every move, whether a shuffle step or a click, goes through BlockClickAction and
 * TryMove, which slide the run of blocks between the clicked block and the empty cell one step
 * toward it. Each block view keeps its own current cell, and emptyRow/emptyCol track the hole.
 * Completion is checked only once isPlaying is set after shuffling.
 */
using Assets.Scripts.Mdl.Media.Sound;
using Common.Extensions;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.KareYapboz {
    public class KareYapbozBoardView : MonoBehaviour {
        int _colCount = 3;
        int _rowCount = 3;
        public float blockSize;
        public KareYapbozBlockView blockPrefab;
        public RectTransform boardWrapper;
        public KareYapbozExtensionView extensionView;
        /// <summary>
        /// Row-major cell numbers for each difficulty; correctPoints refers to one of them.
        /// </summary>
        int[,] checkPoints_diff_1;
        int[,] checkPoints_diff_2;
        int[,] checkPoints_diff_3;
        int[,] correctPoints;
        /// <summary>
        /// A copy of correctPoints with -1 at the starting empty cell; moves made in this class do
        /// not update it.
        /// </summary>
        public int[,] currentPoints;
        KareYapbozBlockView emptyBlock;
        /// <summary>
        /// Holds every block except the empty cell; each block's rowIndex/colIndex is its current
        /// cell, and all lookups search this list.
        /// </summary>
        List<KareYapbozBlockView> linearBlockList;
        public RectTransform fixImg;
        int emptyRow;
        int emptyCol;
        public KareYapbozSampleView sampleView;

        public KareYapbozPlayScene playScene;
        public bool isPlaying=false;

        public void GenerateBlocks(Sprite sourceSprite, KareYapbozStageDm stageDm) {
            // Old blocks are cleared first, so a restart replaces the board instead of stacking a
            // second one.
            if (this.linearBlockList != null) {
                Assets.Scripts.Common.Utils.Display.ViewListUtils.ClearViewList(this.linearBlockList);
            }

            this.sampleView.image.sprite = sourceSprite;
            this.linearBlockList = new List<KareYapbozBlockView>();

            checkPoints_diff_1 = new int[,]{
                {0, 1, 2},
                {3, 4, 5},
                {6, 7, 8}
            };

            checkPoints_diff_2 = new int[,]{
                {0, 1, 2,3},
                {4,5,6,7},
                {8,9,10,11},
                {12,13,14,15}
            };

            checkPoints_diff_3 = new int[,]{
                {0, 1, 2,3,4},
                {5,6,7,8,9},
                {10,11,12,13,14},
                {15,16,17,18,19},
                {20,21,22,23,24}
            };

            var diff = KareYapbozDm.currentDm.diff;
            // Only 1, 2 and 3 are handled here; the parser clamps difficulty to that range.
            switch (diff) {
                case 1:
                    correctPoints = checkPoints_diff_1;
                    break;
                case 2:
                    correctPoints = checkPoints_diff_2;
                    break;
                case 3:
                    correctPoints = checkPoints_diff_3;
                    break;
            }

            _rowCount = correctPoints.GetLength(0);
            _colCount = correctPoints.GetLength(1);


            var parentRect = this.transform as RectTransform;
            var height = parentRect.rect.height;
            var width = parentRect.rect.width;


            // Tile size is the texture width divided by the row count and is used on both axes: a
            // 600-pixel image on a 3x3 board gives 200-pixel tiles.
            int tileSize = sourceSprite.texture.width / _rowCount;
            
            // Blocks fill the board's width: a board 900 wide with 3 columns gives blocks of 300.
            this.blockSize = width / _colCount;
            float imgScale = (float)width / sourceSprite.texture.width;

            var srcTexture = new FENBETO.PixelWorks.PwPixelRegionFactory(sourceSprite.texture);

            blockPrefab.gameObject.SetActive(false);

            int tempIndex = 0;
            emptyRow = 0;
            emptyCol = _colCount - 1;

            // srcY and anchoredPosition.y both grow with rowIndex, so each tile's texture offset
            // follows its board cell.
            for (int rowIndex = 0; rowIndex < _rowCount; rowIndex++) {
                var srcY = rowIndex * tileSize;
                for (int colIndex = 0; colIndex < _colCount; colIndex++) {
                    var number = correctPoints[rowIndex, colIndex];
                    // The empty cell gets no block.
                    if (rowIndex != emptyRow || colIndex != emptyCol) {
                        var srcX = colIndex * tileSize;
                        var resultSprite = Sprite.Create(srcTexture.GetSubTexture(srcX, srcY, tileSize, tileSize), new Rect(0, 0, tileSize, tileSize), new Vector2(0.5f, 0.5f));
                        var blockView = Instantiate(blockPrefab, (Transform)transform, false);
                        blockView.gameObject.SetActive(true);
                        // tempIndex counts only the blocks that are created, so it skips the empty
                        // cell.
                        blockView.InitBlock(resultSprite, tempIndex, rowIndex, colIndex);
                        blockView.rectTr.sizeDelta = new Vector2(blockSize, blockSize);
                        blockView.rectTr.anchoredPosition = new Vector2(colIndex * blockSize, rowIndex * blockSize);
                        // Clicks are ignored through isPlaying, which is false during shuffling
                        // and after the puzzle is solved.
                        blockView.btn.onClick.AddListener(() => {
                            if (isPlaying) {
                                this.BlockClickAction(blockView);
                            }
                        });
                        blockView.colIndex = colIndex;
                        blockView.rowIndex = rowIndex;
                        // A block's current cell starts as its correct cell; CheckGameEnd compares
                        // the two.
                        blockView.correctColIndex = colIndex;
                        blockView.correctRowIndex = rowIndex;
                        tempIndex++;

                        this.linearBlockList.Add(blockView);
                    }
                }
            }

            currentPoints = correctPoints.Clone() as int[,];
            currentPoints[emptyRow, emptyCol] = -1;
            this.ResizeBoard(imgScale);
            srcTexture.Clear();

            // Shuffling runs as a coroutine, and isPlaying stays false until it finishes.
            StartCoroutine(MixBlocks());
        }

        bool CheckGameEnd() {
            // Solved when every block is back in its correct cell, which also leaves the hole
            // where it began.
            foreach (var block in linearBlockList) {
                if (block.rowIndex != block.correctRowIndex || block.colIndex != block.correctColIndex) {
                    return false;
                }
            }

            return true;
        }

        IEnumerator MixBlocks() {

            // Shuffle length grows with difficulty and level: difficulty 2 at level index 7 gives
            // 5*2 + 6 = 16 moves, and the first level (difficulty 1, index 0) gives 5 - 1 = 4.
            var moveCount = 5 * KareYapbozDm.currentDm.diff + (KareYapbozDm.currentDm.currentLevel.index-1);
            var sequence = DOTween.Sequence();

            var tempArr = new List<KareYapbozBlockView>();

            for (int i = 0; i < moveCount; i++) {
                // Each step moves a random neighbour of the hole. Up to 10 retries try to avoid
                // the last four blocks moved; after that a repeat is kept.
                KareYapbozBlockView nb = PickEmptyNeighbor();
                var j = 0;
                while (tempArr.Contains(nb) && j < 10) {
                    nb = PickEmptyNeighbor();
                    j++;
                }

                tempArr.Add(nb);
                if (tempArr.Count > 4) {
                    tempArr.RemoveAt(0);
                }
                // Because this goes through BlockClickAction, each shuffle step also takes 5 from
                // initialScore: 16 steps take 80 from the value Restart set.
                BlockClickAction(nb);
                yield return new WaitForSeconds(.1f);
            }
            isPlaying = true;
        }

        /// <summary>
        /// Collects up to four blocks that sit left, right, below and above the hole; off-board
        /// cells return null and are skipped.
        /// </summary>
        KareYapbozBlockView PickEmptyNeighbor() {
            var target1 = GetBlockFromList(emptyRow, emptyCol - 1);
            var target2 = GetBlockFromList(emptyRow, emptyCol + 1);
            var target3 = GetBlockFromList(emptyRow + 1, emptyCol);
            var target4 = GetBlockFromList(emptyRow - 1, emptyCol);
            List<KareYapbozBlockView> list = new List<KareYapbozBlockView>();
            if (target1) {
                list.Add(target1);
            }
            if (target2) {
                list.Add(target2);
            }
            if (target3) {
                list.Add(target3);
            }
            if (target4) {
                list.Add(target4);
            }

            return list.PickRandom();
        }

        /// <summary>
        /// Linear search by current cell; it returns null when no block is there, which is how
        /// off-board cells and the hole are detected.
        /// </summary>
        KareYapbozBlockView GetBlockFromList(int rowIndex, int colIndex) {
            var list = linearBlockList.Where(x => {
                return x.colIndex == colIndex && x.rowIndex == rowIndex;
            }).ToList();
            if (list.Count == 0) {
                return null;
            }
            if (list.Count > 1 || list.Count == 0) {
                Debug.Log($"{list.Count}: {colIndex} , {rowIndex}");
            }
            return list.First();
        }

        void BlockClickAction(KareYapbozBlockView blockView) {
            Debug.Log($"{blockView.colIndex} : {blockView.rowIndex}");

            // Every move, shuffle moves included, takes 5 points from the scene's initialScore.
            this.playScene.initialScore = playScene.initialScore - 5;

            // The block's row and column are scanned outward for the hole; only a scan that
            // reaches it moves anything, so a block that is not in line with the hole does
            // nothing.
            var rowIdx = blockView.rowIndex;
            var colIdx = blockView.colIndex;

            //check right
            for (int i = colIdx + 1; i < this._colCount; i++) {
                if (this.TryMove(blockView, rowIdx, i)) {
                    return;
                }
            }

            //check left
            for (int i = colIdx - 1; i >= 0; i--) {
                if (this.TryMove(blockView, rowIdx, i)) {
                    return;
                }
            }

            //check up
            for (int i = rowIdx - 1; i >= 0; i--) {
                if (this.TryMove(blockView, i, colIdx)) {
                    return;
                }
            }

            //check Bottom
            for (int i = rowIdx + 1; i < this._rowCount; i++) {
                if (this.TryMove(blockView, i, colIdx)) {
                    return;
                }
            }
        }


        /// <summary>
        /// y is a row and x is a column. When that cell is the hole, every block from the clicked
        /// one up to the cell before the hole shifts one step toward it, and the hole takes the
        /// clicked block's old cell.
        /// </summary>
        bool TryMove(KareYapbozBlockView blockView,int y,int x) {
            if (y == emptyRow && x == emptyCol) {
                var rowIdx = blockView.rowIndex;
                var colIdx = blockView.colIndex;
                var hDiff = x - colIdx;
                var vDiff = y - rowIdx;

                // Example: hole at column 2 and a block clicked at column 0 in the same row give
                // hDiff = 2 and sign = 1. The block at column 0 tweens to 1, then the one at
                // column 1 tweens to 2. Indices change only in the second loop, so each lookup in
                // the first loop still finds the block at its old cell.
                if (hDiff != 0) {
                    int sign = hDiff / Math.Abs(hDiff);
                    int tx = colIdx;
                    List<KareYapbozBlockView> tempBlockList = new List<KareYapbozBlockView>();
                    for (int i = 0; i < Math.Abs(hDiff); i++) {
                        var newX = colIdx + sign * (i + 1);
                        var newY = rowIdx;
                        var currTarget = GetBlockFromList(rowIdx, tx);

                        this.MoveBlock(newY, tx, newY, newX);

                        tx = newX;
                        tempBlockList.Add(currTarget);
                    }

                    for (int i = 0; i < Math.Abs(hDiff); i++) {
                        var newX = colIdx + sign * (i + 1);
                        tempBlockList[i].colIndex = newX;
                    }
                }
                else if (vDiff != 0) {
                    int sign = vDiff / Math.Abs(vDiff);
                    int ty = rowIdx;
                    List<KareYapbozBlockView> tempBlockList = new List<KareYapbozBlockView>();
                    for (int i = 0; i < Math.Abs(vDiff); i++) {
                        var newX = colIdx;
                        var newY = rowIdx + sign * (i + 1);
                        var currTarget = GetBlockFromList(ty, colIdx);
                        this.MoveBlock(ty, newX, newY, newX);
                        ty = newY;
                        tempBlockList.Add(currTarget);
                    }

                    for (int i = 0; i < Math.Abs(vDiff); i++) {
                        var newY = rowIdx + sign * (i + 1);
                        tempBlockList[i].rowIndex = newY;
                    }
                }

                // The hole moves to where the clicked block was.
                this.emptyCol = colIdx;
                this.emptyRow = rowIdx;

                // During shuffling isPlaying is false, so no sound plays and no completion check
                // runs.
                if (isPlaying) {
                    GmEffectPlayer.ins.Play("surukle", 1);

                    if (CheckGameEnd()) {
                        isPlaying = false;
                        GmEffectPlayer.ins.Play("Buldu2");
                        StartCoroutine(GameCompletedAction());
                    }
                }

                return true;
            }
            return false;
        }

        IEnumerator GameCompletedAction() {
            isPlaying = false;
            // Waits one second before handing off to the scene's GameCompletedAction.
            yield return new WaitForSeconds(1f);
            this.playScene.GameCompletedAction();
        }


        void MoveBlock(int targetY, int targetX, int destY, int destX) {
            var target = GetBlockFromList(targetY, targetX);

            // Cells map to anchoredPosition as cell times blockSize, the same mapping
            // GenerateBlocks uses.
            Vector2 destPos = new Vector2(destX * this.blockSize, destY * this.blockSize);
            target.TweenMove(destPos);
        }

        void ResizeBoard(float imgScale) {
        }
    }

}
