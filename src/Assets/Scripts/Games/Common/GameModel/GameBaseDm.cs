/*
 * Generic base for a game's data model, holding the ordered stage list, the current level and a
 * static current-model slot typed as T. InitDm makes this instance current and binds each stage to
 * its registration data and index. It also decides which stages are unlocked and which can be
 * accessed without a purchase. OnCurrentModelCompleted unlocks the following stage and stores the
 * earned stars. SetNextLevelModel moves to it, wrapping from the last stage back to the first.
 */
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Assets.Scripts.Mdl.IAP;
using UnityEngine;

namespace Assets.Scripts.Games.Common.GameModel
{
    public class GameBaseDm<T,K> : GameAbsDm 
        where T:GameBaseDm<T,K>
        where K:LevelModel.LevelItemModel
    {
        public List<K> stageList;
        public K currentLevel;
        /// <summary>
        /// Static storage is per closed generic type, so each concrete T/K pair has its own current
        /// instance.
        /// </summary>
        public static T currentDm
        {
            get;
            private set;
        }

        public GameBaseDm()
        {
            stageList = new List<K>();
            hasStaggeredLevels = true;
        }

        public override void SetCurrLevel(LevelModel.LevelItemModel model)
        {
            // The cast throws InvalidCastException if the model is not a K.
            currentLevel = (K) model;
        }

        public void SetCurrLevel(int levelIndex)
        {
            currentLevel = stageList[levelIndex];
        }

        public override List<LevelItemModel> GetLevelItemModels()
        {
            return stageList.Cast<LevelItemModel>().ToList();
        }

        /// <summary>
        /// Destroys the current instance and clears the static slot. A second call does nothing.
        /// </summary>
        public static void ClearCurrent2()
        {
            if (currentDm != null)
            {
                currentDm.Destroy();
                currentDm = null;
            }
        }

        public void OnCurrentModelCompleted(int starCount = 0)
        {
            var nextLevel = GetNextLevel();
            // A next index of 0 means the last stage was completed and the list wrapped around.
            // The first stage is left untouched because InitDm always unlocks it.
            if (nextLevel.index != 0)
            {
                nextLevel.reg.locked = false;
            }
            // This needs currentLevel to be set, or it throws.
            currentLevel.reg.rewardEntity.SetStarCount(starCount);
        }

        public LevelItemModel SetNextLevelModel()
        {
            var nextLevel = GetNextLevel();
            currentLevel = nextLevel;
            return currentLevel;
        }

        /// <summary>
        /// Example: with 5 stages and current index 4, the next index is 0. With no current level
        /// it is also 0. A current level not in the list gives IndexOf -1, so next is 0.
        /// </summary>
        private K GetNextLevel()
        {
            int nextIndex = 0;
            if (currentLevel != null)
            {
                nextIndex = stageList.IndexOf(currentLevel) + 1;
                if (nextIndex >= stageList.Count)
                    nextIndex = 0;
            }

            var nextLevel = stageList[nextIndex];
            return nextLevel;
        }

        public override void InitDm()
        {
            currentDm = (T) this;
            var gameReg = CGReg.ins.currentGameReg;
            // Without a current game registration, the stages are not bound and only the static
            // current slot is set.
            if (gameReg != null)
            {
                SceneResDm sceneResDm = SceneMediator.ins.currentSceneDm;
                // By default every stage is accessible. A parent scene's guarded params limit this
                // to demoContentCount stages, counted from the first.
                int accessibleCoumt = stageList.Count;
                if (sceneResDm.parent != null && sceneResDm.parent.guardedParams != null)
                {
                    accessibleCoumt = sceneResDm.parent.guardedParams.demoContentCount;
                }
                var hasReceip = PaymentDm.hasReceip;
                int idx = 0;
                foreach (var levelItemModel in stageList)
                {
                    levelItemModel.reg = gameReg.GetLevelReg(idx);
                    levelItemModel.index = idx;
                    // The first stage is always unlocked. With hasStaggeredLevels false (the
                    // constructor sets it true), every stage is unlocked.
                    if (idx == 0 || !hasStaggeredLevels)
                    {
                        levelItemModel.reg.locked = false;
                    }

                    // Example: demoContentCount 2 and no receipt make stages 0 and 1 accessible
                    // and the rest inaccessible. With a receipt, every stage is accessible.
                    if (!hasReceip)
                    {
                        if (accessibleCoumt > 0)
                        {
                            levelItemModel.accessible = true;
                            accessibleCoumt--;
                        }
                        else
                        {
                            levelItemModel.accessible = false;
                        }
                    }
                    else
                    {
                        levelItemModel.accessible = true;
                    }

                    idx++;
                }
            }
        }

        /// <summary>
        /// Empties the stage list and detaches each stage's registration object.
        /// </summary>
        public override void Destroy()
        {
            while (stageList.Count > 0)
            {
                K model = stageList[0];
                stageList.RemoveAt(0);
                model.reg = null;
            }
        }


    }

    public class GameCoin{}

    public class GameSubCoin{
        public string name{get; private set;}
        public float ratio{get; private set;}
    }
   
}
