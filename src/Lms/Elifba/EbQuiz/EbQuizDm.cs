/*
 * Holds the quiz questions and steps through them, fills in multiple-choice options, and turns the
 * results into a score view model. GetNext moves currIndex forward one question per call. Prepare
 * resets each question to Passive, numbers it, and, for questions without defined options, builds
 * a correct option plus three distractors drawn from the other questions' letter names, then
 * shuffles them. CreateScoreVm counts the Correct, Wrong and Empty states and derives the stars
 * and the win flag from those counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Belnovio;

namespace Lms.Elifba.EbQuiz
{
    public class EbQuizEntityDm
    {
        public EbQuizEntityState state;
        public string soundName;
        public string letterName;
        public int index;
        public int order;
        public List<EbQuizOptDm> options;
        /// <summary>
        /// Stays -1 until Prepare sets it, and Prepare does so only for entities whose
        /// hasDefinedOptions is false.
        /// </summary>
        public int correctIndex = -1;
        public string headerTrText;
        public string headerArText;
        public bool hasDefinedOptions;
        public string questionImg;
    }

    public class EbQuizDm
    {
        public List<EbQuizEntityDm> entityList = new List<EbQuizEntityDm>();
        /// <summary>
        /// -1 means no question has been taken yet; GetNext increments before reading, so its first
        /// call returns element 0.
        /// </summary>
        public int currIndex = -1;

        /// <summary>
        /// Returns null once past the end; currIndex keeps growing with each later call.
        /// </summary>
        public EbQuizEntityDm GetNext()
        {
            currIndex++;
            if (currIndex >= entityList.Count)
            {
                return null;
            }

            return entityList[currIndex];
        }

        public void ResetStates()
        {
            int order = 0;
            foreach (var entity in entityList)
            {
                entity.state = EbQuizEntityState.Passive;
                entity.order = order;
                order++;
            }
        }

        /// <summary>
        /// The distractor pool is the letterName of every entity in the list, so the retry loop
        /// below ends only if the list holds at least four distinct letter names.
        /// </summary>
        public void Prepare()
        {
            var letterNames = entityList.Select(x => x.letterName).ToList();
            int order = 0;
            foreach (var item in entityList)
            {
                item.state = EbQuizEntityState.Passive;
                item.order = order;
                if (!item.hasDefinedOptions)
                {
                    if (item.options == null || item.options.Count == 0)
                    {
                        item.options = new List<EbQuizOptDm>();
                        var correctOpt = new EbQuizOptDm {imgName = item.letterName};
                        correctOpt.index = 0;
                        item.options.Add(correctOpt);
                        for (int i = 0; i < 3; i++)
                        {
                            string optText = RandomUtil.NextItem(letterNames);
                            // Draws again until the name differs from every option already added,
                            // so the four options of a question are distinct.
                            while (item.options.Any(x => x.imgName == optText))
                            {
                                optText = RandomUtil.NextItem(letterNames);
                            }

                            var opt = new EbQuizOptDm {imgName = optText};
                            opt.index = item.options.Count;
                            item.options.Add(opt);
                        }
                    }

                    // Shuffling only reorders the list; correctIndex is then read from the index
                    // field of the option whose imgName equals letterName.
                    RandomUtil.Shuffle(item.options);
                    item.correctIndex = item.options.SingleOrDefault(x => x.imgName == item.letterName).index;
                }

                // Incremented for every entity, so order equals the entity's position in the list.
                order++;
            }
        }

        public Assets.Scripts.Games.Common.GameScoreView.GameScoreVM CreateScoreVm()
        {
            var vm = new Assets.Scripts.Games.Common.GameScoreView.GameScoreVM();
            int correctCount = entityList.Where(x => x.state == EbQuizEntityState.Correct).Count();
            int wrongCount = entityList.Where(x => x.state == EbQuizEntityState.Wrong).Count();
            int emptyCount = entityList.Where(x => x.state == EbQuizEntityState.Empty).Count();

            vm.AddFieldPair(StringExtensions.FirstCharToUpper(App.Dm.LangDm.ins.Lcl("correct", (string) null)), correctCount.ToString());
            vm.AddFieldPair(StringExtensions.FirstCharToUpper(App.Dm.LangDm.ins.Lcl("wrong", (string) null)), wrongCount.ToString());
            vm.AddFieldPair(StringExtensions.FirstCharToUpper(App.Dm.LangDm.ins.Lcl("empty", (string) null)), emptyCount.ToString());

            // Stars scale the share of correct answers to 0 to 3: 7 correct of 10 gives 2.1, which
            // rounds to 2.
            float stars = (float) correctCount / entityList.Count * 3f;
            vm.starCount = (int) Math.Round(stars);
            // A win needs more correct answers than wrong and empty together: 5 correct, 3 wrong
            // and 2 empty gives 5 > 5, which is false, so it is not a win.
            if (correctCount > wrongCount + emptyCount)
            {
                vm.isWin = true;
            }
            else
            {
                vm.isWin = false;
            }

            vm.rewardEntity = null;
            return vm;
        }
    }
}
