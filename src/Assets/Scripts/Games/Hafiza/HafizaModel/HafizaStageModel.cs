/*
 * Builds one memory-game stage: the grid size comes from difficulty, half as many cards are drawn
 * from the category, each is paired with a clone, and the cards are shuffled into grid cells.
 * Progress queries count the pairs whose state is Found.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Common.Extensions;

namespace Assets.Scripts.Games.Hafiza.HafizaModel
{
    public class HafizaStageModel : LevelItemModel
    {
        public HafizaCardCategory category;
        public List<HafizaCardVM> cardVmList;
        public List<HafizaCardPair> cardPairList;
        public int difficulty;
        public int cardCount = 9;
        public int rowCount;
        public int colCount;

        public void PrepareStage()
        {
            // Difficulty 1 gives a 2x3 grid (6 cards, 3 pairs) and difficulty 2 a 3x4 grid (12
            // cards, 6 pairs); other values keep the current rowCount and colCount.
            if (this.difficulty == 1)
            {
                rowCount = 2;
                colCount = 3;
            }
            else if (this.difficulty == 2)
            {
                rowCount = 3;
                colCount = 4;
            }

            cardVmList = new List<HafizaCardVM>();
            cardPairList = new List<HafizaCardPair>();

            cardCount = rowCount * colCount;
            // A category with fewer than cardCount / 2 cards yields fewer pairs, so there are
            // fewer cards than grid cells.
            var categoryItems = this.category.RandomSelect(cardCount / 2);
            var k = 0;
            foreach (var item in categoryItems)
            {
                var itemClone = item.Clone();
                cardVmList.Add(itemClone);
                cardVmList.Add(item);

                var pair = new HafizaCardPair();
                pair.index = k;
                pair.card_0 = item;
                pair.card_1 = itemClone;
                cardPairList.Add(pair);
                k++;
            }

            cardVmList = cardVmList.Shuffle().ToList();

            // Lays cards out row by row: with 4 columns, index 7 lands at row 1, column 3.
            for (int i = 0; i < cardVmList.Count; i++)
            {
                var card = cardVmList[i];
                card.rowIndex = i / colCount;
                card.colIndex = i % colCount;
                card.listOrder = i;
            }
        }

        /// <summary>
        /// Fraction of pairs found, e.g. 2 of 6 found gives 0.33; an empty pair list gives NaN.
        /// </summary>
        public float CompletedRatio()
        {
            var found = this.RemainingPairCount();
            return (float)(this.cardPairList.Count - found) / this.cardPairList.Count;
        }

        public int RemainingPairCount()
        {
            return this.cardPairList
                       .Where(x => x.state != HafizaCardPairState.Found)
                       .Count();
        }
    }
}
