/*
 * Holds one stage's play state: three sub-stages, the running score, lives, and a count of bites
 * per species. Reset builds fresh reactive score, lives and sub-stage properties and derives two
 * pass thresholds from endScore. OnFishCatch adds the species' score, counts the bite, and moves
 * the sub-stage forward at one third and two thirds of endScore. At endScore it reports completion
 * to the play scene. CheckInitialData asks each sub-stage to total count times score over the
 * species it allows, and stores the sum as maxFishEatScrore. Reset must run before OnFishCatch or
 * any UI subscription, because the reactive properties are null until then.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using UniRx;
using UnityEngine;
using System.Linq;
using Assets.Scripts.Games.HamHam.playObjects;
using Assets.Scripts.Mdl.Reward;

namespace Assets.Scripts.Games.HamHam.gameModel
{
    public class HamHamStageDm : LevelItemModel
    {
        public HamHamSubStageDm[] subStages;
        public HamHamSubStageDm currSubStage;
        public Dictionary<SeaAnimalName, int> biteCountMap;
        /// <summary>
        /// Scores exist only for these four species; OnFishCatch reads this map with the indexer,
        /// so catching any other species throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<SeaAnimalName, int> biteScoreMap = new Dictionary<SeaAnimalName, int>() {
            {SeaAnimalName.RedFish,15 },
            {SeaAnimalName.YellowFish,10},
            {SeaAnimalName.PurpleFish,20 },
            {SeaAnimalName.GreenFish,25 },
        };

        /// <summary>
        /// These three properties are null until the first Reset creates them.
        /// </summary>
        public ReactiveProperty<int> subStageIndex;
        public ReactiveProperty<int> totalScore;
        public ReactiveProperty<int> liveCount;

        // initial data
        public int endScore;

        public float fishRunRadius;
        public float speedScale;

        /// <summary>
        /// Set in Reset from endScore; for example, endScore 300 gives 99.9 and 199.8.
        /// </summary>
        float subStage0PassScore;
        float subStage1PassScore;

        public float maxFishEatScrore;

        public HamHamStageDm()
        {
            // There are always three sub-stages; the index given to each picks which species it
            // counts as eatable.
            subStages = new HamHamSubStageDm[3];
            for (int i = 0; i < subStages.Length; i++)
            {
                var sm = new HamHamSubStageDm();
                sm.index = i;
                subStages[i] = sm;
            }
            biteCountMap = new Dictionary<SeaAnimalName, int>();
            currSubStage = subStages[0];
        }

        public void Reset()
        {
            // The previous properties are disposed before new ones replace them, which ends their
            // old subscriptions; liveCount alone is checked because all three are created
            // together.
            if (liveCount != null)
            {
                liveCount.Dispose();
                totalScore.Dispose();
                subStageIndex.Dispose();
            }

            totalScore = new ReactiveProperty<int>(0);
            subStageIndex = new ReactiveProperty<int>(0);
            liveCount = new ReactiveProperty<int>(3);
            totalScore.Value = 0;
            liveCount.Value = 3;
            // reset bite counts
            biteCountMap[SeaAnimalName.RedFish] = 0;
            biteCountMap[SeaAnimalName.YellowFish] = 0;
            biteCountMap[SeaAnimalName.PurpleFish] = 0;
            biteCountMap[SeaAnimalName.GreenFish] = 0;
            currSubStage = subStages[0];
            subStage0PassScore = endScore * .333f;
            subStage1PassScore = endScore * .666f;

            CheckInitialData();
        }

        /// <summary>
        /// The score is added both to the shared reward service and to this stage's total. At most
        /// one step happens per catch. Example with endScore 300: at sub-stage 0, a total of 90
        /// plus a red fish worth 15 gives 105, which is at least 99.9, so the stage moves to
        /// sub-stage 1.
        /// </summary>
        public void OnFishCatch(HamHamFishView fish)
        {
            var fishScore = biteScoreMap[fish.animalName];
            RewardService.ins.AddScore(fishScore);
            totalScore.Value += fishScore;
            biteCountMap[fish.animalName] = biteCountMap[fish.animalName] + 1;

            if (subStageIndex.Value == 0 && totalScore.Value >= subStage0PassScore)
            {
                IncreaseSubStageIndex();
            }
            else if (subStageIndex.Value == 1 && totalScore.Value >= subStage1PassScore)
            {
                IncreaseSubStageIndex();
            }
            else if (subStageIndex.Value == 2 && totalScore.Value >= endScore)
            {
                HamHamPlayScene.ins.OnStageCompleted();
            }

        }

        /// <summary>
        /// Only called from sub-stages 0 and 1, so the new index is 1 or 2. currSubStage is updated
        /// before the property fires, so subscribers already see the new sub-stage.
        /// </summary>
        void IncreaseSubStageIndex()
        {
            var current = subStageIndex.Value + 1;
            currSubStage = subStages[current];
            subStageIndex.Value = current;

        }

        public void AddLive()
        {
            liveCount.Value += 1;
        }

        public void SubractLive()
        {
            liveCount.Value -= 1;
        }

        /// <summary>
        /// Each sub-stage recomputes its own eatable list and calcScore before the totals are
        /// summed.
        /// </summary>
        public void CheckInitialData()
        {
            float maxPoint = 0;
            foreach (var sb in subStages)
            {
                sb.CalcInitialDm();
                maxPoint += sb.calcScore;
            }

            maxFishEatScrore = maxPoint;
        }
    }


    /// <summary>
    /// Describes one sub-stage: how many fish of each species it spawns, and which species may be
    /// eaten in it.
    /// </summary>
    public class HamHamSubStageDm
    {
        public int index;

        /// <summary>
        /// Filled by the XML parser and may include species that cannot be eaten here, such as
        /// Shark; those add nothing to calcScore.
        /// </summary>
        public Dictionary<SeaAnimalName, int> fishCountMap;
        public float passScore;
        public SeaAnimalName[] eatableFishes { get; private set; }

        public float calcScore { get; private set; } = 0;

        public HamHamSubStageDm()
        {

            fishCountMap = new Dictionary<SeaAnimalName, int>();
        }

        /// <summary>
        /// Example: at index 1 with Red 5, Yellow 8, Purple 3, Green 2 and Shark 1, the eatable
        /// species are red, yellow and purple, so calcScore is 5×15 + 8×10 + 3×20 = 215.
        /// </summary>
        public void CalcInitialDm()
        {
            eatableFishes = GetEatableFishNames();
            calcScore = 0;

            foreach (var fish in fishCountMap)
            {
                var label = fish.Key;
                if (eatableFishes.Contains(label))
                {
                    int score;
                    if (HamHamStageDm.biteScoreMap.TryGetValue(label, out score))
                    {
                        int count = fish.Value;
                        calcScore += count * score;
                    }
                    else
                    {
                        Debug.LogError(label + " fish score mağda yok");
                    }
                }
            }
        }

        /// <summary>
        /// Each sub-stage adds one more species to the previous one's list; an index outside 0 to 2
        /// gives an empty array, so calcScore becomes 0.
        /// </summary>
        SeaAnimalName[] GetEatableFishNames()
        {
            List<SeaAnimalName> arr = new List<SeaAnimalName>();

            switch (index)
            {
                case 0:
                    arr.Add(SeaAnimalName.RedFish);
                    arr.Add(SeaAnimalName.YellowFish);
                    break;

                case 1:
                    arr.Add(SeaAnimalName.RedFish);
                    arr.Add(SeaAnimalName.YellowFish);
                    arr.Add(SeaAnimalName.PurpleFish);
                    break;

                case 2:
                    arr.Add(SeaAnimalName.RedFish);
                    arr.Add(SeaAnimalName.YellowFish);
                    arr.Add(SeaAnimalName.PurpleFish);
                    arr.Add(SeaAnimalName.GreenFish);
                    break;
            }


            return arr.ToArray();
        }


    }




}
