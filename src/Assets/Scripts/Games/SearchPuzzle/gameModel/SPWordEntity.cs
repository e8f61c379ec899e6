/*
 * Lays one word out on the grid as a straight run of letter cells. Starting at startPos, each
 * character becomes an SpLetterEntity at the current cell, and the position then steps once in
 * direction through the shared grid's GetNextCellPosition. Because of that,
 * SearchPuzzleDm.instance and its gridDm must be set before an entity is constructed.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Games.SearchPuzzle.gameModel
{
    public class SPWordEntity
    {
        public int letterCount;

        public SPWordText wordText;
        private GridPos startPos;
        public SPDirection direction;
        public List<SpLetterEntity> letters;
        public bool found = false;

        public SPWordEntity(SPWordText wordText, GridPos startPos, SPDirection direction)
        {
            this.wordText = wordText;
            this.startPos = startPos;
            this.direction = direction;
            letterCount = wordText.text.Length;
            letters = new List<SpLetterEntity>();

            var curPos = startPos;

            for (var letterIndex = 0; letterIndex < letterCount; letterIndex++)
            {
                var ch = wordText.text[letterIndex];
                var letter = new SpLetterEntity()
                {
                    letter = ch,
                    colIndex = curPos.x,
                    rowIndex = curPos.y,
                    orderIndex = letterIndex,
                    wordId = wordText.orderIndex
                };

                // The step comes after the letter is built, so the first letter sits on startPos
                // itself: "EV" from x 2, y 3 LeftToRight puts E in column 2 and V in column 3.
                curPos = SearchPuzzleDm.instance.gridDm.GetNextCellPosition(curPos, direction);
                letters.Add(letter);
            }
        }
    }
}
