/*
 * Spawns fish while the play scene is playing. Each species has a timer entry that is ticked every
 * frame, and a tick that reports true creates that fish while fewer than 800 exist. Restart
 * destroys all fish and rebuilds the timers from the current sub-stage. A hero state change
 * rebuilds the timers keeping earlier limits and re-flags existing fish as prey or not. fishList
 * tracks fish until RemoveFish destroys them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.CommonComps.PrefabProvider;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.HamHam.gameModel;
using Assets.Scripts.Games.HamHam.playObjects;
using UnityEngine;

namespace Assets.Scripts.Games.HamHam.Helpers
{
    public class HamHamFishGenerator : MonoBehaviour
    {
        public const int MAX_FISH_COUNT = 800;
        public BasePrefabProvider prefabProvider;
        [HideInInspector] private List<HamHamTimerDm> timerList;

        private List<HamHamFishView> fishList;

        private void Awake()
        {
            // Update and ResetTimerList rely on these lists existing.
            fishList = new List<HamHamFishView>();
            timerList = new List<HamHamTimerDm>();
        }

        public void Restart()
        {
            ClearExistingFishes();
            this.ResetTimerList(false);
        }

        private void ClearExistingFishes()
        {
            if (fishList != null)
            {
                foreach (var fish in fishList) Destroy(fish.gameObject);
                fishList.Clear();
            }
        }

        /// <summary>
        /// When false, the timers are rebuilt from scratch. When true, each species' old entry is
        /// removed and its positive limitCount is added to the new limit, so a stage count of 5
        /// plus a leftover of 2 gives 7.
        /// </summary>
        private void ResetTimerList(bool persistPrevStageFishes)
        {
            var stage = this.dm.currSubStage;
            if (!persistPrevStageFishes)
                timerList.Clear();

            Action<SeaAnimalName, string, float, float, int> timerListAdd = (animalName, animName, minTimeLen,
                maxTimeLen, limitCount) =>
            {
                var max = 0;
                if (persistPrevStageFishes)
                {
                    // Each species appears at most once, because every addition either follows a
                    // clear or removes the old entry.
                    var prevTimerDm = timerList.SingleOrDefault(x => x.animalName.Equals(animalName));
                    if (prevTimerDm != null)
                    {
                        timerList.Remove(prevTimerDm);
                        if (prevTimerDm.limitCount > 0)
                            max = prevTimerDm.limitCount;
                    }
                }

                // Eatability comes from the current sub-stage's eatableFishes, except that sea
                // stars are never eatable.
                var isEatable = GameBaseDm<HamHamDm, HamHamStageDm>.currentDm.currentLevel.currSubStage
                    .eatableFishes.Contains(animalName);
                if (animalName == SeaAnimalName.SeaStar)
                    isEatable = false;
                timerList.Add(new HamHamTimerDm
                {
                    animalName = animalName,
                    name = animName,
                    minTimeLenth = minTimeLen,
                    maxTimeLenth = maxTimeLen,
                    limitCount = limitCount + max,
                    eatable = isEatable
                });
            };

            timerListAdd.Invoke(SeaAnimalName.YellowFish, "f2u_fish_0", 0.4f, 1.2f,
                stage.fishCountMap[SeaAnimalName.YellowFish]);
            timerListAdd.Invoke(SeaAnimalName.RedFish, "f2u_fish_3", 0.3f, 1.1f,
                stage.fishCountMap[SeaAnimalName.RedFish]);
            timerListAdd.Invoke(SeaAnimalName.PurpleFish, "f2u_fish_1", 3f, 7f,
                stage.fishCountMap[SeaAnimalName.PurpleFish]);
            timerListAdd.Invoke(SeaAnimalName.GreenFish, "f2u_fish_2", 4f, 8f,
                stage.fishCountMap[SeaAnimalName.GreenFish]);
            timerListAdd.Invoke(SeaAnimalName.Shark, "f2u_shark_clip", 3f, 9f,
                stage.fishCountMap[SeaAnimalName.Shark]);
            // Sea stars spawn only on sub-stage index 2, with a limit of 1; when persisting on
            // other sub-stages, an earlier sea-star entry stays in the list.
            if (stage.index == 2)
                timerListAdd.Invoke(SeaAnimalName.SeaStar, "f2u_sea_star", 3f, 10f, 1);

            // Every entry, including carried-over ones, restarts its timer.
            foreach (var pair in timerList) pair.ResetTimer();
        }

        private void Update()
        {
            if (HamHamPlayScene.ins && HamHamPlayScene.ins.isPlaying)
            {
                var deltaTime = Time.deltaTime;
                // A tick that reports true while 800 fish exist creates nothing.
                foreach (var timerPair in timerList)
                {
                    var flag = timerPair.Tick(deltaTime);
                    if (flag && fishList.Count() < MAX_FISH_COUNT)
                        GenerateFish(timerPair.name);
                }
            }
        }

        public void UpdateHeroState(int stateIndex)
        {
            ResetTimerList(true);
            foreach (var fish in fishList) UpdateFishType(fish, stateIndex);
        }

        /// <summary>
        /// Returns the amount of fishes that can be eaten by the player.
        /// </summary>
        public int GetPreyCount() => fishList.Where(x => x.isPrey).Count();

        /// <summary>
        /// Red, yellow, shark and sea-star fish keep their isPrey value. For green and purple fish:
        /// state 0 makes both non-prey, state 1 makes only purple prey, and any other value makes
        /// both prey.
        /// </summary>
        private void UpdateFishType(HamHamFishView fish, int stateIndex)
        {
            switch (fish.animalName)
            {
                case SeaAnimalName.RedFish:
                case SeaAnimalName.YellowFish:
                case SeaAnimalName.Shark:
                case SeaAnimalName.SeaStar:
                    return;
            }

            if (stateIndex == 0)
            {
                if (fish.animalName == SeaAnimalName.GreenFish || fish.animalName == SeaAnimalName.PurpleFish)
                    fish.isPrey = false;
            }
            else if (stateIndex == 1)
            {
                if (fish.animalName == SeaAnimalName.GreenFish)
                {
                    fish.isPrey = false;
                }
                else if (fish.animalName == SeaAnimalName.PurpleFish)
                {
                    fish.isPrey = true;
                }
            }
            else
            {
                if (fish.animalName == SeaAnimalName.GreenFish || fish.animalName == SeaAnimalName.PurpleFish)
                    fish.isPrey = true;
            }
        }

        public void RemoveFish(HamHamFishView fishComp)
        {
            // Taking the fish out of the list keeps the spawn cap and GetPreyCount in step with
            // the live fish.
            fishList.Remove(fishComp);
            Destroy(fishComp.gameObject);
        }

        private void GenerateFish(string _name)
        {
            var instance = prefabProvider.Create<HamHamFishView>(_name, transform);
            // A failed creation is skipped; otherwise the fish is shown, tracked, set moving and
            // flagged for the current hero state.
            if (instance && instance.gameObject)
            {
                instance.gameObject.SetActive(true);
                fishList.Add(instance);

                instance.StartMove();
                UpdateFishType(instance, HamHamPlayScene.ins.heroState);
            }
        }

        private HamHamStageDm dm => GameBaseDm<HamHamDm, HamHamStageDm>.currentDm.currentLevel;
    }
}
