/*
 * Runs a session of the cheese-collecting game. SetSceneDm prepares the scene and calls Restart,
 * which may show an ad before loading the current stage. LoadLevel swaps in the stage prefab,
 * finds the player and every Cheese, and resets the score and the gameOver flag. The player
 * reports back through the static Instance, and eating the last cheese ends the level as a win.
 */
using System;
using System.Collections.Generic;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Reward;
using TMPro;
using UnityEngine;
using GameScoreView = Assets.Scripts.Games.Common.GameScoreView;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Games.KediFare
{
    public class KediFareGameManager : MultiStageBaseGameScene<KediFareGameDm, KediFareGameDm, KediFareGameStageDm>
    {
        public static KediFareGameManager Instance;

        public int score;
        public TextMeshProUGUI scoreText;

        // Game
        private int levelNo;
        public int noOfLevels;

        private GameObject currentLevelObj;
        private List<Cheese> cheeseList;
        private int cheeseNumber;

        public bool gameOver;
        private BundleResDm dataBundle;
        public PlayerController player;
        public GameObject controlButtonsPanel;


        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            new KediFareGameDm();

            // The frame rate is raised to 30 here and dropped to 16 in DestroyGame.
            Application.targetFrameRate = 30;
            Debug.Log("StarterFps: " + Application.targetFrameRate);

            base.SetSceneDm(sceneDm, starter);

            dataBundle = sceneDm.GetBundle("game_kedifare_data");

            // When no level is saved, the first stage is used, so stageList must not be empty.
            if (gameDm.currentLevel == null)
            {
                gameDm.currentLevel = gameDm.stageList[0];
            }

            // Instance is set before Restart so that level objects can reach the manager as soon
            // as they exist.
            Instance = this;

            if (AlcConfig.isPc)
            {
                controlButtonsPanel.SetActive(false);
            }



            Restart();
        }

        public override void Restart()
        {
            Action restartAction = () =>
            {
                base.Restart();
                LoadCurrentLevel();
            };

            // About half of all restarts hand the reload to the ad service as a callback, so the
            // level loads only when that service invokes it; the rest reload at once.
            if (RandomUtil.NextBool())
            {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(restartAction);
            }
            else
            {
                restartAction();
            }
        }



        private void LoadCurrentLevel() //RestartLevel
        {
            LoadLevel(gameDm.currentLevel.index);
        }

        public void GameOver(bool isWin)
        {
            // This flag blocks a second report, such as a collision after the last cheese, and
            // only LoadLevel clears it.
            if (gameOver)
            {
                return;
            }
            
            GameScoreView.GameScoreVM model = RewardService.ins.CreateGameScoreVM();
            model.isWin = isWin;
            model.showNextStageBtn = isWin;
            model.score = score;

            if (isWin)
            {
                model.starCount = 3;
                gameDm.OnCurrentModelCompleted(model.starCount);

                // Skill coins are ceil(score × catCount / 10 / 20). For example, score 70 with 3
                // cats gives 70 × 0.3 = 21, and 21 / 20 = 1.05, which rounds up to 2.
                var ccount = (float)gameDm.currentLevel.catCount;
                var skillRewardMultiplier = ccount / 10f;

                var starScore = Math.Ceiling((score*skillRewardMultiplier)/ 20f);
                rs.AddSkillCoin((int)starScore);
            }
            
            starter.ShowScoreScreen(model);
            gameOver = true;
        }

        #region BASE

        void LoadLevel(int levelIndex)
        {
            Debug.Log("LoadLevel() = " + levelIndex);

            // DestroyImmediate removes the old level at once, so the FindObjectsOfType call in
            // UpdateCheeseList does not count its cheeses; Destroy would wait until the end of the
            // frame.
            if (currentLevelObj)
            {
                GameObject.DestroyImmediate(currentLevelObj.gameObject);
                player = null;
            }

            // An index out of range leaves no level loaded and player null, so control button
            // events are then ignored.
            if (levelIndex < 0)
            {
                return;
            }

            if (levelIndex > gameDm.stageList.Count - 1)
            {
                return;
            }

            // Prefab names are one-based, so index 0 loads "Level 1".
            var bgPrefab = dataBundle.LoadAsset<GameObject>("Level " + (levelIndex + 1));

            currentLevelObj = Instantiate(bgPrefab);
            gameDm.SetCurrLevel(levelIndex);
            Time.timeScale = 1;

            player = currentLevelObj.GetComponentInChildren<PlayerController>();
            UpdateCheeseList();
            score = 0;
            scoreText.text = score.ToString();
            gameOver = false;
        }



        public override void DestroyGame()
        {
            base.DestroyGame();
            Destroy(gameObject);
            Application.targetFrameRate = 16;
            Debug.Log("Destroy: " + gameObject + "/ FPS: " + Application.targetFrameRate);
        }


        #endregion

        #region SCORE
        public void UpdateScore(int UpdateAmount)
        {
            score += UpdateAmount;
            scoreText.text = score.ToString();
        }
        #endregion

        #region CHEESE

        public void EatCheese(Cheese cheese)
        {
            cheeseList.Remove(cheese);
            Destroy(cheese.gameObject);

            // The list is built in LoadLevel, so the win fires once every Cheese found at load
            // time has been eaten.
            if (cheeseList.Count == 0)
            {
                GameOver(true);
            }
        }

        void UpdateCheeseList()
        {
            // This collects every active Cheese in the scene, not only those under the level
            // object.
            cheeseList = new List<Cheese>(FindObjectsOfType<Cheese>());
        }

        #endregion

        #region Controlls

        public void OnPlayerControlButtonEvent(string eventName)
        {
            // Events that arrive with no loaded player are dropped, and unknown event names match
            // no case.
            if (!player)
            {
                return;
            }

            switch (eventName)
            {
                case "LEFTBUTTON_DOWN":
                    player.LeftPointerDown();
                    break;
                case "RIGHTBUTTON_DOWN":
                    player.RightPointerDown();
                    break;
                case "LEFTBUTTON_UP":
                    player.LeftPointerUp();
                    break;
                case "RIGHTBUTTON_UP":
                    player.RightPointerUp();
                    break;
                case "UPBUTTON_UP":
                    player.UpPointerUp();
                    break;
                case "UPBUTTON_DOWN":
                    player.UpPointerDown();
                    break;
                case "DOWNBUTTON_UP":
                    player.DownPointerUp();
                    break;
                case "DOWNBUTTON_DOWN":
                    player.DownPointerDown();
                    break;
            }
        }

        #endregion
    }
}
