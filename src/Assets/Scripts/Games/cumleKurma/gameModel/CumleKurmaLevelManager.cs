/*
 * Keeps a shuffled pool of questions filtered by difficulty and, optionally, by one category. It
 * hands the questions out one at a time without repeats until the pool is drained. The constructor
 * flattens every category and group into linearList. SetCat and SetDiff rebuild the pool at once
 * and drop whatever was left in the old one.
 */
using Common.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Games.cumleKurma.gameModel
{
    public class CumleKurmaLevelManager
    {

        public CumleKurmaDm dm;
        public List<CumleKurmaQuestionDm> linearList;

        private CumleKurmaCatDm selectedCat;

        public int diff = 1;

        CumleKurmaDiffdm currGroup;

        List<CumleKurmaQuestionDm> currList;

        public CumleKurmaLevelManager(CumleKurmaDm dm)
        {
            this.dm = dm;
            this.linearList = new List<CumleKurmaQuestionDm>();
            foreach (var cat in dm.catList)
            {
                foreach (var item in cat.diffGroups)
                {
                    foreach (var q in item.questionList)
                    {
                        // diff and catName are properties, which JsonUtility does not fill, so
                        // they are stamped here from the enclosing group and category.
                        q.diff = item.difficulty;
                        q.catName = cat.name;
                        linearList.Add(q);
                    }
                }
            }

            GenarateRandom();
        }

        public void GenarateRandom()
        {
            if (selectedCat == null)
            {
                var selectedQuestions = this.linearList.Where(x=>x.diff == diff);
                selectedQuestions = selectedQuestions.Shuffle();
                currList = selectedQuestions.ToList();
            }
            else
            {
                // This can add an empty group to the category when it has no questions of this
                // difficulty. ToList copies the list, so PopQuestion's removals leave the model's
                // list intact.
                var questions = selectedCat.GetDiffGroup(diff).questionList;
                questions = questions.Shuffle().ToList();
                currList = questions.ToList();
            }
        }

        public CumleKurmaQuestionDm PopQuestion()
        {
            // Refills once the pool runs out. If the current filter has no questions, the draw
            // falls back to the category's questions of any difficulty, or to all questions.
            if (currList.Count == 0)
            {
                RegenerateQuestionList();
            }
            if (currList.Count == 0)
            {
                // The fallback ignores difficulty, so the returned question's diff can differ from
                // this.diff.
                var fallback = linearList.Where(x => selectedCat == null || x.catName == selectedCat.name).ToList();
                currList = (fallback.Count > 0 ? fallback : linearList).Shuffle().ToList();
            }
            var item = currList.PickRandom();
            currList.Remove(item);
            return item;
        }

        void RegenerateQuestionList()
        {
            GenarateRandom();
        }


        public void SetCat(CumleKurmaCatDm cat)
        {
            this.selectedCat = cat;
            GenarateRandom();
        }

        public void SetDiff(int diffNo) {
            this.diff = diffNo;
            this.GenarateRandom();

        }
    }
}
