/*
 * Runs one round of the word-search game. SetSceneDm builds the puzzle model from the data parser,
 * and 0.1 s later Restart sizes the square grid from the difficulty, regenerates it and rebuilds
 * the grid and word-list views. A word found by play goes through WordFoundAction and a word
 * revealed by the tick button goes through TickBtnAction; each marks the entity found and updates
 * the list, and once no word is left unfound GameEndAction turns the progress into coins, stars,
 * score and a win flag for the score screen. A static instance points at the live scene until it
 * is destroyed, and Update requests an ad after every 90 seconds counted while no ad is showing.
 */
using Assets.Scripts.Mdl.CaltaRex;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Games.cumleKurma.gameObjects;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Games.SearchPuzzle.gameModel;
using Assets.Scripts.Games.SearchPuzzle.gameObjects;
using Assets.Scripts.Games.SearchPuzzle.gameUI;
using Assets.Scripts.Mdl.Reward;
using Common.Extensions;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

using UnityEngine.Events;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Games.SearchPuzzle
{
    public class SearchPuzzlePlayScene : AbstractGameScene
    {
        /// <summary>
        /// Source of the puzzle model; every SetSceneDm call replaces gameDm with the result of its
        /// Generate.
        /// </summary>
        public SearchPuzzleXmlParser dataParser;

        public SearchPuzzleDm gameDm;
        public SPGridView gridView;
        public SpListView listView;
        /// <summary>
        /// Fraction of words found through WordFoundAction, from 0 to 1; Restart resets it, and it
        /// drives the progress bar and the end-of-game reward.
        /// </summary>
        public float completedProgress = 0;
        /// <summary>
        /// Set in SetSceneDm and cleared in RaiseOnCompletedOnDestroy.
        /// </summary>
        public static SearchPuzzlePlayScene instance;
        /// <summary>
        /// Added to 6 to give the grid's side length, so diff 1 gives a 7×7 grid.
        /// </summary>
        public int diff = 1;

        public SearchPuzzleSettingsPanel settingsPanel;

        public override void SetSceneDm(global::App.EvneMex.SceneResDm sceneDm, ValnoVo starter)
        {
            base.SetSceneDm(sceneDm, starter);
            instance = this;
            settingsPanel.InitPanel(this, gameDm);
            gameDm = dataParser.Generate();
            gameDm.InitDm();
            Debug.Log(gameDm.words.Count);
            // The first round is built 0.1 s later by DelayedStartAction, not inside this call.
            StartCoroutine(DelayedStartAction());
            // Starts the 90-second ad timer from zero with the scene.
            adsShowTime = 0;
        }

        IEnumerator DelayedStartAction()
        {
            yield return new WaitForSeconds(0.1f);
            Restart();
        }

        public void WordFoundAction(SPWordEntity wordEntity)
        {
            SfxPlay("levelCompleted");
            wordEntity.found = true;
            listView.WordFoundAction(wordEntity);
            var count = gameDm.gridDm.entityList.Count();
            // Each found word adds 1/count of progress; with 8 words each adds 0.125. It is kept as
            // (words found) / count, so a full game reaches exactly 1 (float sums of 1/10 or 1/12
            // miss it).
            completedProgress = (float)(Math.Round(completedProgress * count) + 1) / count;
            coinProgressView.ProgressTo(completedProgress);

            // Ends the game once every entity is found, which counts words revealed by the tick
            // button too, because TickBtnAction also sets found.
            if (gameDm.gridDm.entityList.Where(x => !x.found).Count() == 0)
            {
                GameEndAction();
            }
        }

        public override void Restart()
        {
            base.Restart();
            // Grid size goes into static fields of SearchPuzzleDm before GenerateGrid runs, so
            // diff 2 gives an 8×8 grid.
            SearchPuzzleDm.colNum = (6 + diff);
            SearchPuzzleDm.rowNum = (6 + diff);
            completedProgress = 0;
            coinProgressView.ProgressTo(completedProgress);
            gameDm.GenerateGrid();

            // Both views are rebuilt from the same new gridDm, and SpListView later finds its
            // items by reference to these entities.
            gridView.InitGrid(gameDm.gridDm);
            listView.InitListView(gameDm.gridDm);
        }

        public void RestartBtnAction()
        {
            SfxPlay("YeniOyun1");
            Restart();
        }

        public void TickBtnAction()
        {
            // Picks one random unfound word as a hint; unlike WordFoundAction it does not raise
            // completedProgress, so a hinted word adds nothing to coins, stars or score.
            var wordEntityList = gameDm.gridDm.entityList.Where(x => !x.found).ToList();

            if (wordEntityList.Count() > 0)
            {
                var targetWordEntity = wordEntityList.PickRandom();
                targetWordEntity.found = true;
                listView.WordFoundAction(targetWordEntity);
                SfxPlay("Xylo_13");
                gridView.TickBtnAction(targetWordEntity);
                // The list was taken before the word was marked, so a count of 1 means the hinted
                // word was the last one unfound.
                if (wordEntityList.Count() == 1)
                {
                    GameEndAction();
                }
            }
        }

        /// <summary>
        /// Plays through the inherited sfx player; when that is missing it logs an error in the
        /// editor and does nothing in a build.
        /// </summary>
        void SfxPlay(string soundName)
        {
            var instance = sfx;
            if (instance)
            {
                instance.Play(soundName, 1);
            }
            else
            {
                if (Application.isEditor)
                {
                    Debug.LogError("sfx instance null");
                }
            }
        }

        void GameEndAction()
        {
            // A win needs more than half the words found by play, so 5 of 8 (0.625) wins and 4 of
            // 8 (0.5) does not.
            var isWin = completedProgress > 0.5f;

            var vm = RewardService.ins.CreateGameScoreVM();
            var progress = completedProgress;
            // Coins are 10 × progress truncated and are granted only above 2: 0.25 gives 2 and
            // grants none, while 0.625 gives 6.
            var coinCount = (int)(10 * progress);
            if (coinCount > 2)
            {
                rs.AddSkillCoin(coinCount);
            }

            // Stars are the ceiling of 3 × progress: 0.625 gives 1.875 and so 2 stars, full
            // progress gives 3, and zero gives 0. The score is progress × 200, so 0.625 scores
            // 125.
            progress = 3 * progress;
            vm.starCount = Mathf.CeilToInt(progress);
            vm.score = completedProgress * 200;
            vm.isWin = isWin;
            starter.ShowScoreScreen(vm);
        }

        /// <summary>
        /// Applies the new difficulty and starts a fresh round at once, dropping the current
        /// progress.
        /// </summary>
        public void OnDiffChanged(int diffNo)
        {
            diff = diffNo;
            SfxPlay("YeniOyun0");
            Restart();
        }

        public void OpenSettingsPanel()
        {
            settingsPanel.Show(true);
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            base.RaiseOnCompletedOnDestroy();
            // Clears the static reference so it does not outlive the scene.
            instance = null;
        }

        float adsShowTime;

        /// <summary>
        /// Counts time only while no ad is showing; past 90 s it resets and requests a reward or
        /// interstitial ad with no callback.
        /// </summary>
        void Update()
        {
            if (!Singleton<CalvaRex>.Instance.isShowing)
            {
                adsShowTime += Time.deltaTime;
                if (adsShowTime > 90)
                {
                    adsShowTime = 0;
                    Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(null);
                }
            }
        }
    }
}
