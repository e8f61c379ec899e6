/*
 * Runs the sea adventure level. SetSceneDm caps the frame rate, pauses time, publishes the static
 * Instance and calls Restart. Restart rebuilds player, coins and ships from prefabs, points the
 * Cinemachine camera at the new player, zeroes the scores and resumes time; a random choice
 * decides whether it runs directly or is handed to the ad call. Each frame Update derives the
 * score from how far right the player is and keeps the saved high score, while coins arrive
 * through updateCoinScore. GameOver turns the score into 0–3 stars and shows the score screen once
 * per run.
 */
using System;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Reward;
using Cinemachine;
using TMPro;
using UnityEngine;
using App.EvneMex;
using App.Dm;
using Types = Assets.Scripts.Games.DenizMacerasi.PlayerController.DenizMacerasiSFXTypes;
namespace Assets.Scripts.Games.DenizMacerasi
{
    public class DenizMacerasiGameManager : AbstractGameScene
    {
        /// <summary>
        /// Set in SetSceneDm; AxeRotation and Coin read it, so it is null until the scene is set
        /// up.
        /// </summary>
        public static DenizMacerasiGameManager Instance;

        public float highScore;
        public int coinScore;

        public float totalScore;
        public int score;
        public TextMeshProUGUI textCoin;
        public TextMeshProUGUI textScore;
        public TextMeshProUGUI textHighScore;
        public TextMeshProUGUI losePanelScore;
        public GameObject WinPanel;
        public GameObject LosePanel;
        public bool gameOver;
        BundleResDm dataBundle;
        public GameObject gameControlButtonsPanel;
        public GameObject coinsPrefab;
        public GameObject shipsPrefab;
        public GameObject playerPrefab;
        GameObject coins;
        GameObject ships;

        public GameObject player;
        public CinemachineVirtualCamera cameraControl;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {

            Application.targetFrameRate = 30;
            Debug.Log("StarterFps: "+Application.targetFrameRate);
            base.SetSceneDm(sceneDm, starter);
            // Time stays frozen from here until the restart action sets timeScale back to 1.
            Time.timeScale = 0;
            Instance = this;
            // Loads the saved high score, falling back to the current field value truncated to
            // int.
            highScore = PlayerPrefs.GetInt("highScore", (int)highScore);

            dataBundle = sceneDm.GetBundle("game_deniz_macerasi_data");
            // On PC the on-screen control buttons are hidden.
            if (RallarexConfig.isPc)
            {
                this.gameControlButtonsPanel.SetActive(false);
            }
            Restart();
        }

        public override void Restart()
        {
            // All rebuild work sits in this action so it can either run now or be passed to the ad
            // call.
            Action restarAction = () =>
            {
                base.Restart();

                Destroy(player);
                Destroy(coins);
                Destroy(ships);

                player = Instantiate(playerPrefab);
                player.SetActive(true);
                // Sound players are set up on each fresh player instance before play begins.
                player.GetComponent<PlayerController>().InitSFXPlayers();
                // The virtual camera is pointed at the new instance because the previous player
                // was just destroyed.
                cameraControl.Follow = player.transform;

                coins = Instantiate(coinsPrefab);
                coins.SetActive(true);

                ships = Instantiate(shipsPrefab);
                ships.SetActive(true);

                score = 0;
                coinScore = 0;
                textCoin.text = coinScore.ToString();
                textScore.text = score.ToString();
                gameOver = false;
                Time.timeScale = 1f;
            };
            // A coin flip decides whether the rebuild goes through the ad call or runs
            // immediately.
            if (RandomUtil.NextBool())
            {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(restarAction);
            }
            else
            {
                restarAction();
            }
        }
        public void GameOver(bool isWin)
        {

            if (gameOver) return; //game over olduktan sonra fonksiyon sadece bir kere çağırılsın diye yazdım
            // Clearing the follow target leaves the view where the run ended.
            this.cameraControl.Follow = null;
            var gameOverVm = RewardService.ins.CreateGameScoreVM();
            gameOverVm.isWin = isWin;
            gameOverVm.showNextStageBtn = false;
            gameOverVm.score = this.score;
            // Coins collected this run are credited as skill coins.
            this.rs.AddSkillCoin(coinScore);
            // Star thresholds: below 100 gives 0, 100–349 gives 1, 350–699 gives 2, and 700 or
            // more gives 3; for example, a score of 420 yields 2 stars.
            if (score < 100)
            {
                gameOverVm.starCount = 0;

            }
            else if (score < 350)
            {
                gameOverVm.starCount = 1;
            }
            else if (score < 700)
            {
                gameOverVm.starCount = 2;
            }
            else
            {
                gameOverVm.starCount = 3;
            }
            starter.ShowScoreScreen(gameOverVm);
            // This is set after the screen is shown, and the guard at the top ignores later calls
            // until Restart clears it.
            gameOver = true;
           
        }

        private void Update()
        {
            updateScore();

        }
        public void updateScore()
        {

            if (player)
            {
                // Score is 1.2 × player X truncated, never below zero; for example, x=250.9 gives
                // 301 and x=-4 gives 0.
                score = Mathf.Max(0, (int)(player.transform.position.x * 1.2f));
                textScore.text = score.ToString();
                textScore.text = score.ToString("0");
                // The label is written before the comparison below, so a new high score appears on
                // the next frame.
                textHighScore.text = highScore.ToString("0");
                if (highScore < score) highScore = score;


                // Written to PlayerPrefs every frame while a player exists.
                PlayerPrefs.SetInt("highScore", (int)highScore);
            }
        }

        public override void DestroyGame()
        {
            base.DestroyGame();
            Destroy(gameObject);
            // Lowers the frame rate cap again from the 30 set at scene start.
            Application.targetFrameRate = 16;
            Debug.Log("Destroy: "+gameObject + "/ FPS: " + Application.targetFrameRate);
        }

        public void updateCoinScore(int updateCoinAmount)
        {
            coinScore += updateCoinAmount;
            textCoin.text = coinScore.ToString();
        }
        /// <summary>
        /// Maps button event names to press and release calls on the current player's
        /// PlayerController. Nothing happens when there is no player, and unknown names are
        /// ignored.
        /// </summary>
        public void OnPlayerControlButtonEvent(string eventName)
        {
            if (!player) return;
            if (eventName == "LEFT_DOWN")
            {
                player.GetComponent<PlayerController>().leftPointerDown();
            }
            else if (eventName == "RIGHT_DOWN")
            {
                player.GetComponent<PlayerController>().rightPointerDown();
            }
            else if (eventName == "JUMP_DOWN")
            {
                player.GetComponent<PlayerController>().jumpPointerDown();
            }
            else if (eventName == "LEFT_UP")
            {
                player.GetComponent<PlayerController>().leftPointerUp();
            }
            else if (eventName == "RIGHT_UP")
            {
                player.GetComponent<PlayerController>().rightPointerUp();
            }
            if (eventName == "JUMP_UP")
            {
                player.GetComponent<PlayerController>().jumpPointerUp();
            }
        }
    }
}
