/*
 * Holds the memory game's card data: a category that can hand out a random subset of its cards, a
 * pair record that ties two card entries to one state, and a card entry that carries its grid
 * position.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;

namespace Assets.Scripts.Games.Hafiza.HafizaModel
{
    public class HafizaCardCategory
    {
        public string key;
        public string title;
        public List<HafizaCardVM> cardList;

        public HafizaCardCategory()
        {
            cardList = new List<HafizaCardVM>();
        }

        /// <summary>
        /// Returns up to len cards in shuffled order; asking for more than cardList holds yields
        /// the whole shuffled list.
        /// </summary>
        public List<HafizaCardVM> RandomSelect(int len)
        {
            var random = cardList.Shuffle();
            var list = random.Take(len).ToList();
            return list;
        }
    }

    public class HafizaCardPair
    {
        public int index;
        public HafizaCardVM card_0;
        public HafizaCardVM card_1;
        public bool isFound;
        public HafizaCardPairState state;

        public HafizaCardPair()
        {
            state = HafizaCardPairState.Close;
        }
    }

    [System.Serializable]
    public class HafizaCardVM
    {
        public string key;
        public string imgName;
        public int rowIndex;
        public int colIndex;
        public int listOrder;

        /// <summary>
        /// Copies the key, image name and grid fields; PrepareStage reassigns row, column and
        /// listOrder for every card after shuffling.
        /// </summary>
        internal HafizaCardVM Clone()
        {
            return new HafizaCardVM()
            {
                key = key,
                colIndex = colIndex,
                rowIndex = colIndex,
                imgName = imgName
            };
        }
    }
}
