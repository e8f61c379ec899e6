/*
 * Holds the letter grid and places words into it. charTable keeps one character per cell, with
 * EMPTY_CHAR marking free cells, while entityList and letterEntityList record placed words and
 * their letters; PushEntity is where all three are written. TryPush walks start cells in indexArr
 * order, accepts a start that is free or already holds the word's first letter, tries each allowed
 * direction and checks every later cell for bounds and letter agreement, so words may cross on
 * shared letters. The constructor reads the play scene's difficulty to choose the directions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Assets.Scripts.Common.Belnovio;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Games.SearchPuzzle.gameModel
{
    public class SearchPuzzleGridDm
    {
        /// <summary>
        /// Indexed [row, col]; GridPos maps x to the column and y to the row.
        /// </summary>
        public char[,] charTable;

        public const char EMPTY_CHAR = '*';
        public List<SPWordEntity> entityList;
        public List<SpLetterEntity> letterEntityList;

        /// <summary>
        /// Flat cell indices row * colNum + col, built and shuffled in InitDm; their order is the
        /// order in which SearchAction tries start cells.
        /// </summary>
        public List<int> indexArr;

        

        /// <summary>
        /// Reads SearchPuzzlePlayScene.instance through InitDm, so the scene must exist before a
        /// grid is built.
        /// </summary>
        public SearchPuzzleGridDm()
        {
            InitDm();
        }

        /// <summary>
        /// Scans row by row and returns each cell still holding EMPTY_CHAR, with x as column and y
        /// as row.
        /// </summary>
        public List<GridPos> GetEmptyCells()
        {
            List<GridPos> gridPosList = new List<GridPos>();
            for (var r = 0; r < SearchPuzzleDm.rowNum; r++)
            {
                for (var c = 0; c < SearchPuzzleDm.colNum; c++)
                {
                    if (charTable[r, c] == EMPTY_CHAR)
                    {
                        var gridPos = new GridPos() { x = c, y = r };
                        gridPosList.Add(gridPos);
                    }
                }
            }

            return gridPosList;
        }

        public void InitDm()
        {
            letterEntityList = new List<SpLetterEntity>();
            entityList = new List<SPWordEntity>();
            charTable = new char[SearchPuzzleDm.rowNum, SearchPuzzleDm.colNum];
            indexArr = new List<int>();

            for (var r = 0; r < SearchPuzzleDm.rowNum; r++)
            {
                for (var c = 0; c < SearchPuzzleDm.colNum; c++)
                {
                    charTable[r, c] = EMPTY_CHAR;
                    // With 7 columns, row 2 and column 3 give index 17.
                    var curIndex = (r * SearchPuzzleDm.colNum) + c;
                    indexArr.Add(curIndex);
                }
            }

            // Difficulty 1 allows only left-to-right and top-to-bottom; above 1 adds the two
            // reversed lines and above 2 the four diagonals, giving 2, 4 or 8 directions.
            dirMethods = new List<SPDirection>()
            {
                SPDirection.LeftToRight,
                SPDirection.TopToBottom,
            };

            if (SearchPuzzlePlayScene.instance.diff > 1)
            {
                dirMethods.Add(SPDirection.RightToLeft);
                dirMethods.Add(SPDirection.BottomToTop);
            }

            if (SearchPuzzlePlayScene.instance.diff > 2)
            {
                dirMethods.Add(SPDirection.TopLeft);
                dirMethods.Add(SPDirection.TopRight);
                dirMethods.Add(SPDirection.LeftBottom);
                dirMethods.Add(SPDirection.RightBottom);
            }

            indexArr.Shuffle();
        }

        /// <summary>
        /// bir kelimeyi yerleştirmeyi deniyor
        /// </summary>
        /// <param name="wordText"></param>
        /// <returns></returns>
        public SPWordEntity TryPush(SPWordText wordText)
        {
            return SearchAction(wordText);
        }


        /// <summary>
        /// Directions allowed at the current difficulty, tried in list order for each start cell.
        /// </summary>
        List<SPDirection> dirMethods;


        /// <summary>
        ///gridde uygun noktayı arıyor
        /// </summary>
        /// <param name="wordText"></param>
        /// <returns></returns>
        private SPWordEntity SearchAction(SPWordText wordText)
        {
            SPWordEntity res = null;
            // Only the first letter is tested against the start cell here;
            // CheckWordPositionsTowardTo checks the rest from index 1 on.
            var firstChar = wordText.text[0];
            for (var l = 0; l < indexArr.Count; l++) {
                var i = indexArr[l];
                // Here col receives the row (i / colNum) and row the column (i % colNum): index 17
                // gives col 2 and row 3, so gridPos becomes x 3, y 2.
                var col = (int)Math.Floor((double)i / SearchPuzzleDm.colNum);
                var row = i % SearchPuzzleDm.colNum;
                var ch = charTable[col, row];
            
                if (ch == EMPTY_CHAR || (ch == firstChar)) {
                    var gridPos = new GridPos() { x = row, y = col };
                    for (var d = 0; d < dirMethods.Count; d++)
                    {
                        var dirItem = dirMethods[d];
                        res = CheckWordPositionsTowardTo(wordText, gridPos, dirItem);
                        if (res != null)
                        {
                            // The first start cell and direction that fit win, and that placement
                            // has already been committed to the grid.
                            return res;
                        }
                    }
                }
            }
            // Null when no start cell and direction fit.
            return res;
        }

        /// <summary>
        /// Checks a placement from pos toward direction and commits it when it fits. Each later
        /// letter must land inside the grid on a cell that is empty or already holds that same
        /// letter; the start cell is left to the caller. Example: "KAR" from x 5 LeftToRight on 7
        /// columns puts its last letter at x 7, which IsValidPos rejects, so null is returned.
        /// </summary>
        public SPWordEntity CheckWordPositionsTowardTo(SPWordText wordText, GridPos pos, SPDirection direction)
        {
            var textLen = wordText.text.Length;
            var curPos = pos;
            
            for (var c = 1; c < textLen; c++)
            {
                var ch = wordText.text[c];
                curPos = GetNextCellPosition(curPos, direction);
           
                var isValidPos = IsValidPos(curPos);
                if (!isValidPos)
                {
                    return null;
                }
                
                var checkSumOppPos = HasValidLetter(curPos, ch);
                if (!checkSumOppPos)
                {
                    return null;
                }
            }
            
            // The entity is built only after every cell passed, so its letters carry checked
            // coordinates.
            var res = new SPWordEntity(wordText, pos, direction);

            // A placement lying inside a placed word whose text contains this word's text is
            // refused, so the new word does not sit on cells of that longer word.
            foreach (var entityItem in entityList)
            {
                var isChild = CheckIsSubEntity(entityItem, res);
                if (isChild)
                {
                    return null;
                }
            }

            // From here on, later searches can reuse these cells only for matching letters.
            PushEntity(res);
            return res;
        }

        /// <summary>
        /// True when parent's text contains child's text and both the first and last cells of child
        /// are among parent's cells. Example: parent "CATS" on row 0, columns 0 to 3, and child
        /// "CAT" from (0,0) LeftToRight ending on column 2 gives true; the same child going
        /// TopToBottom ends on row 2, column 0 and gives false.
        /// </summary>
        bool CheckIsSubEntity(SPWordEntity parent, SPWordEntity child)
        {
            var index = parent.wordText.text.IndexOf(child.wordText.text);

            if (index > -1)
            {
                bool firstCellStatus = false;
                bool lastCellStatus = false;
                var sc1 = child.letters.First();
                var e1 = child.letters.Last();

                // The two flags let the ends be met in either order along parent's letters, so a
                // child laid over the parent in reverse is caught as well.
                foreach (var letter in parent.letters)
                {
                    if (!firstCellStatus)
                    {
                        var conf1 = letter.colIndex == sc1.colIndex && letter.rowIndex == sc1.rowIndex;

                        if (conf1)
                        {
                            firstCellStatus = true;
                            if (lastCellStatus)
                            {
                                firstCellStatus = true;
                                return true;
                            }
                        }
                    }

                    if (!lastCellStatus)
                    {
                        var conf2 = letter.colIndex == e1.colIndex && letter.rowIndex == e1.rowIndex;
                        if (conf2)
                        {
                            lastCellStatus = true;
                            if (firstCellStatus)
                            {
                                lastCellStatus = true;
                                return true;
                            }

                        }
                    }
                }
            }

            return false;
        }

        private void PushEntity(SPWordEntity res)
        {
            entityList.Add(res);
            foreach (var letterItem in res.letters)
            {
                // A shared cell is written again with the same character, since HasValidLetter
                // only lets equal letters meet; letterEntityList then holds one entry per word for
                // that cell.
                charTable[letterItem.rowIndex, letterItem.colIndex] = letterItem.letter;
                letterEntityList.Add(letterItem);
            }
        }

        /// <summary>
        /// A cell shared by crossing words yields one entry per word; a cell outside every word
        /// yields an empty list.
        /// </summary>
        public List<SpLetterEntity> GetCellLetters(int rowIndex, int colIndex)
        {
            var res = letterEntityList.Where(x => x.rowIndex == rowIndex && x.colIndex == colIndex).ToList();
            return res;
        }

        private bool HasValidLetter(GridPos pos, char checkChar)
        {
            var letter = charTable[pos.y, pos.x];
            return letter == EMPTY_CHAR || letter == checkChar;
        }

        /// <summary>
        /// Inside means 0 &lt;= x &lt; colNum and 0 &lt;= y &lt; rowNum.
        /// </summary>
        private bool IsValidPos(GridPos pos)
        {
            return pos.x > -1 && pos.y > -1 && pos.x < SearchPuzzleDm.colNum && pos.y < SearchPuzzleDm.rowNum;
        }

        public void CheckSelection()
        {
        }

        /// <summary>
        /// Moves one cell with y growing downward: TopToBottom adds 1 to y, TopRight adds 1 to x
        /// and subtracts 1 from y. A direction outside the listed cases returns the position
        /// unchanged.
        /// </summary>
        public GridPos GetNextCellPosition(GridPos currPos, SPDirection direction)
        {
            var res = currPos;
            switch (direction)
            {
                case SPDirection.LeftToRight:
                    res.x += 1;
                    break;
                case SPDirection.RightToLeft:
                    res.x -= 1;
                    break;
                case SPDirection.TopToBottom:
                    res.y += 1;
                    break;
                case SPDirection.BottomToTop:
                    res.y -= 1;
                    break;
                case SPDirection.LeftBottom:
                    res.x -= 1;
                    res.y += 1;
                    break;
                case SPDirection.RightBottom:
                    res.x += 1;
                    res.y += 1;
                    break;
                case SPDirection.TopRight:
                    res.x += 1;
                    res.y -= 1;
                    break;
                case SPDirection.TopLeft:
                    res.x -= 1;
                    res.y -= 1;
                    break;
            }

            return res;
        }

        /// <summary>
        /// Redraws while the drawn cell holds EMPTY_CHAR, so the position returned is one that
        /// already holds a letter.
        /// </summary>
        public GridPos GetRandomEmptyPos()
        {
            var gridPos = new GridPos() { x = -1, y = -1 };
            gridPos.x = Random.Range(0, SearchPuzzleDm.colNum);
            gridPos.y = Random.Range(0, SearchPuzzleDm.rowNum);

            while (charTable[gridPos.y, gridPos.x] == EMPTY_CHAR)
            {
                gridPos.x = Random.Range(0, SearchPuzzleDm.colNum);
                gridPos.y = Random.Range(0, SearchPuzzleDm.rowNum);
            }

            return gridPos;
        }

        /// <summary>
        /// Int Random.Range excludes its upper bound, so the offsets leave room after the start:
        /// with 7 columns and colOffset 3, x falls in 0 to 3. Redraws until the cell is empty or
        /// holds checkChar.
        /// </summary>
        public GridPos GetRandomEmptyPos(char checkChar, int colOffset, int rowOffset)
        {
            var gridPos = new GridPos() { x = -1, y = -1 };
            gridPos.x = Random.Range(0, SearchPuzzleDm.colNum - colOffset);
            gridPos.y = Random.Range(0, SearchPuzzleDm.rowNum - rowOffset);

            var ch = charTable[gridPos.y, gridPos.x];
            while (ch != EMPTY_CHAR && ch != checkChar)
            {
                gridPos.x = Random.Range(0, SearchPuzzleDm.colNum - colOffset);
                gridPos.y = Random.Range(0, SearchPuzzleDm.rowNum - rowOffset);
                ch = charTable[gridPos.y, gridPos.x];
            }

            return gridPos;
        }
    }
}
