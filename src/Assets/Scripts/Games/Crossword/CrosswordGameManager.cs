/*
 * Runs the crossword scene. SetSceneDm picks the data bundle and a default level, then calls
 * Restart, which sometimes goes through an ad call before loading the level. LoadLevel replaces
 * the board prefab and has its BoardManager generate the words and focus the first one.
 * BoardManager calls back into UpdateViews, FocusCameraOn and GameOver, and GameOver builds the
 * score screen only once per loaded level.
 */
namespace Assets.Scripts.Games.Crossword {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using global::App.EvneMex;
    using global::App.Dm;
    using Assets.Scripts.Common;
    using Assets.Scripts.Common.Extensions;
    using Assets.Scripts.Games.Common;
    using Assets.Scripts.Games.Common.Core;
    using Assets.Scripts.Games.DenizMacerasi;
    using Assets.Scripts.Mdl.CaltaRex;
    using Assets.Scripts.Mdl.Media.Sound;
    using Assets.Scripts.Mdl.Reward;
    using Cinemachine;
    using global::Common.Extensions;
    using DG.Tweening;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Random = System.Random;

    public class CrosswordGameManager : MultiStageBaseGameScene<CrosswordGameDm, CrosswordGameDm, CrosswordGameStageDm>
    {
        BundleResDm dataBundle;

        public enum CrosswordSFX {
            FillLetter,
            WordCorrect,
            WordIncorrect
        }

        private Transform currentBoard;

        public static CrosswordGameManager Instance;
        public BoardManager boardManager;

        public bool gameOver;
        public int score;

        public Camera camRef;
        public CinemachineTargetGroup camTargetGroup;
        public TextMeshProUGUI questionTextView;
        public TextMeshProUGUI nextButtonTextView;

        public WordLinkerUI wordLinker;

        public RallarexLang gameLang => gameDm.gameLang;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            base.SetSceneDm(sceneDm, starter);
            // LoadLevel loads the "Board" prefab from this bundle, so the bundle must be set
            // before Restart.
            dataBundle = sceneDm.GetBundle("game_crossword_data");
            if (gameDm.currentLevel == null) {
                gameDm.currentLevel = gameDm.stageList[0];
            }
            // Set before Restart so that BoardManager and LetterSet can reach this instance.
            Instance = this;
            nextButtonTextView.text = LangDm.ins.Lcl("next_button", "Sonraki");
            Restart();
        }

        public void PlaySFX(CrosswordSFX name) {
            switch (name) {
                case CrosswordSFX.FillLetter:
                    sfx.Play("Kaybettin1", 1f);
                    break;
                case CrosswordSFX.WordCorrect:
                    sfx.Play("Kaybettin1", 1f);
                    break; 
                case CrosswordSFX.WordIncorrect:
                    sfx.Play("Kaybettin1", 1f);
                    break;
            } 
        }

        public override void Restart() {
            Action onCompleted = () => {
                base.Restart();
                LoadCurrentLevel();
            };

            // Range(0, 2) on ints yields 0 or 1, so about half the restarts pass onCompleted to
            // the ad call, and the rest run it at once.
            if (UnityEngine.Random.Range(0, 2) == 0) {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(onCompleted);
            } else {
                onCompleted();
            }
        }

        private void LoadCurrentLevel() {
            LoadLevel(gameDm.currentLevel.index);
        }

        public void FocusCameraOn(Transform[] views){ 
            camTargetGroup.m_Targets = new CinemachineTargetGroup.Target[views.Length];
            views.ForEach(v => { camTargetGroup.AddMember(v, 1f, 0f); });
        }

        public void FocusNextWord() {
            Debug.Log("GameManager FocusNextWord");

            boardManager?.FocusNextWord();
        }

        public void UpdateViews(Word word) {
            questionTextView.text = word.info;
            wordLinker.GenerateLetterViews(word.word);
        }

        private void LoadLevel(int levelIndex) {
            // The old board is destroyed before the range check, so an out-of-range index leaves
            // no board at all.
            if (currentBoard) {
                Destroy(currentBoard.gameObject);
            }

            if (levelIndex < 0 || levelIndex > gameDm.stageList.Count - 1) {
                return;
            }
            var boardGO = dataBundle.LoadAsset<GameObject>("Board");
            currentBoard = Instantiate(boardGO, Vector2.zero, Quaternion.identity).transform;
            gameDm.SetCurrLevel(levelIndex);
            boardManager = currentBoard.GetComponent<BoardManager>();
            // Order matters: the level is set, the board is generated and rendered, and only then
            // can FocusNextWord find the word views.
            boardManager.GenerateBoard(gameDm);
            boardManager.FocusNextWord();
            gameOver = false;
        }

        public void GameOver(bool isWin) {
            // This guard and the reset in LoadLevel limit results to one per level.
            if (gameOver) { return; }
            var vm = RewardService.ins.CreateGameScoreVM();
            vm.isWin = isWin;
            vm.showNextStageBtn = isWin;
            // The score comes from the level's required counts, not from the words actually
            // placed. Example: counts 3, 2, 1 give 30 + 40 + 30 = 100.
            vm.score = gameDm.currentLevel.easyCount * 10 +
                gameDm.currentLevel.mediumCount * 20 +
                gameDm.currentLevel.hardCount * 30;

            if (isWin) {
                int starCount = 3;
                vm.starCount = starCount;
                // A score of 100 gives 10.
                int count = (int)vm.score / 10;
                rs.AddInfoCoin(count);
                gameDm.OnCurrentModelCompleted(vm.starCount);
            }

            starter.ShowScoreScreen(vm);
            gameOver = true;
        }

        /// <summary>
        /// Shuffles the list in place with Fisher–Yates, swapping each position from the end with a
        /// random index at or below it. An empty or one-item list is left as it is.
        /// </summary>
        public void Shuffle<T>(IList<T> list) {
            Random rng = new Random();
            int n = list.Count;
            while (n > 1) {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }

}
