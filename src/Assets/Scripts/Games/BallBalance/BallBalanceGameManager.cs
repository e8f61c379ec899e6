/*
 * Runs a ball-balancing level. SetSceneDm sets the frame rate, loads the asset bundle, picks the
 * first stage if none is current and calls Restart, which reloads the current level either
 * directly or through the ad call. LoadLevel resets score to 0 and lives to 3, swaps in the level
 * prefab, and the ball respawns on it. The collectables in the scene are gathered again every
 * frame; taking the last one wins, while falling with no lives left loses, and both paths end in
 * GameOver, which fills the score screen and stops the ball.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.Reward;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Common.Belnovio;

namespace Assets.Scripts.Games.BallBalance
{
    public class BallBalanceGameManager : MultiStageBaseGameScene<BallBalanceGameDm, BallBalanceGameDm, BallBalanceGameStageDm>
    {
        /// <summary>
        /// Set in SetSceneDm to the manager that most recently received its scene data.
        /// </summary>
        public static BallBalanceGameManager Instance;

        //LevelDM
        public BundleResDm dataBundle;
        public GameObject gameScene;
        /// <summary>
        /// Instance of the current level prefab, parented under gameScene; LoadLevel destroys it
        /// before creating the next one.
        /// </summary>
        private GameObject currentLevelView;

        //Game
        public bool gameOver;

        //Global
        public int score;
        public int lives;
        /// <summary>
        /// Lives each level starts with; LoadLevel restores lives to this value.
        /// </summary>
        private const int DEFAULT_LIVES_COUNT = 3;

        //Control
        public bool isArrows = false;
        public bool isAccel = false;
        public GameObject arrowsController;
        public GameObject joystickController;
        public GameObject settingsButton;

        // Settings panel
        public BallBalanceSettingsPanel settingsPanel;

        //Ball
        public BallControl ball;

        //List
        private List<BallBalanceCollectables> collectList;

        //UI
        public TextMeshProUGUI scoreText;
        public TextMeshProUGUI livesText;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            Application.targetFrameRate = 30;
            Debug.Log("StarterFps: " + Application.targetFrameRate);
            base.SetSceneDm(sceneDm, starter);
            dataBundle = sceneDm.GetBundle("game_ball_balance_data");
            // With no stage chosen yet, play starts from the first entry in stageList.
            if (gameDm.currentLevel == null)
            {
                gameDm.currentLevel = gameDm.stageList[0];
            }
            Instance = this;
            // On PC the on-screen controls and the settings button are hidden.
            if (RallarexConfig.isPc)
            {
                arrowsController.SetActive(false);
                joystickController.SetActive(false);
                settingsButton.SetActive(false);
            }
  
            Restart();
            // The arrow pad starts hidden on every platform; Arrows() is what shows it.
            arrowsController.SetActive(false);
        }

        private void Update()
        {
            // Rebuilds collectList from every BallBalanceCollectables in the scene each frame, so
            // TakeCollectable works on this frame's set.
            UpdateCollectList();
        }

        public void PlaySFX(string name) {

            sfx.Play(name, 1);
        }

        public void ShowSettingsPanel()
        {
            settingsPanel.Show(true);
        }

        public override void Restart()
        {
            // Wraps base.Restart and the level reload, so the same action can run now or be passed
            // to the ad call.
            var func= new System.Action(delegate
            {
                base.Restart();
                LoadCurrentLevel();
            });
            // When RandomUtil.NextBool returns true, the action goes to ShowRewardOrInterstitalAd
            // instead of being invoked here.
            if(RandomUtil.NextBool()){
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(func);
            }else{
                func.Invoke();
            }
            
            
        }
        private void LoadCurrentLevel()
        {
            
            // LoadLevel resets score and lives, so a restart begins the level at 0 points and 3
            // lives.
            LoadLevel(gameDm.currentLevel.index);
            gameScene.SetActive(true);
            // The ball is respawned only after the level view exists.
            ball.RespawnBall();
        }

        /// <summary>
        /// Arrows, Accel and Joystick each set the control flags, toggle the matching on-screen
        /// controller and close the settings panel; isArrows and isAccel are never both set, and
        /// both false means joystick mode.
        /// </summary>
        public void Arrows()
        {
            isArrows = true;
            isAccel = false;
            arrowsController.SetActive(true);
            joystickController.SetActive(false);
            settingsPanel.Hide(true);
        }

        public void Accel()
        {
            isAccel = true;
            isArrows = false;
            joystickController.SetActive(false);
            arrowsController.SetActive(false);
            settingsPanel.Hide(true);
        }
        public void Joystick()
        {
            isAccel = false;
            isArrows = false;
            joystickController.SetActive(true);
            arrowsController.SetActive(false);
            settingsPanel.Hide(true);
        }

        public void UpdateScore(int scoreUpdateAmount)
        {
            score += scoreUpdateAmount;
            scoreText.text = "" + score;
        }

        public void OnBallFall()
        {
            lives--;
            livesText.text = "" + lives;
            // Loses only when lives reach 0 and no game over has happened yet, so with 3 lives the
            // third fall ends the level; in every other case, including after a game over, the
            // ball respawns.
            if (!gameOver && lives <= 0)
            {
                GameOver(false);
                ball.StopBall();
            }
            else
            {
                ball.RespawnBall();
            }
        }

        private void LoadLevel(int levelIndex)
        {
            // Score, lives and the old view are reset before the index check, so an out-of-range
            // index leaves an empty scene with fresh counters.
            score = 0;
            lives = DEFAULT_LIVES_COUNT;
            livesText.text = "" + lives;
            scoreText.text = "" + score;
            if (currentLevelView)
            {
                Destroy(currentLevelView);
            }

            if (levelIndex < 0 || levelIndex > gameDm.stageList.Count - 1)
            {
                return;
            }
            // Prefab names count from one: index 0 loads "Level 1".
            var levelObj = dataBundle.LoadAsset<GameObject>("Level " + (levelIndex + 1));

            gameDm.SetCurrLevel(levelIndex);
            currentLevelView = Instantiate(levelObj, gameScene.transform.position, Quaternion.identity);
            // worldPositionStays false keeps the prefab's local placement relative to gameScene.
            currentLevelView.transform.SetParent(gameScene.transform, false);
            // Cleared here so that OnBallFall can end the new level.
            gameOver = false;
        }

        public void GameOver(bool isWin)
        {

            GameScoreVM gameScore = RewardService.ins.CreateGameScoreVM();

            gameScore.isWin = isWin;
            gameScore.showNextStageBtn = isWin;
            gameScore.score = score;
            if (isWin)
            {
                // Stars equal the remaining lives capped at 3: with 2 lives left, ceil(3 * 2/3) =
                // 2.
                int starCount=Mathf.Min((int)Mathf.Ceil(3 * ((float)lives / 3)),3);

                // Coins scale with stars and level number: 2 stars on index 1 give 2 * 2 * 2 = 8.
                int loot = 2*starCount*(gameDm.currentLevel.index + 1);           
                rs.AddSkillCoin(loot);

                gameScore.starCount =starCount;
                gameDm.OnCurrentModelCompleted(gameScore.starCount);
            }
            starter.ShowScoreScreen(gameScore);
            // OnBallFall reads this flag so that a fall after the end does not trigger a second
            // loss.
            gameOver = true;
            ball.StopBall();
        }
        
        public override void DestroyGame()
        {
            base.DestroyGame();
            Destroy(gameObject);
            // Undoes the 30 fps cap set in SetSceneDm by dropping the target to 16.
            Application.targetFrameRate = 16;
            Debug.Log("Destroy: " + gameObject + "/ FPS: " + Application.targetFrameRate);
        }

        private void UpdateCollectList()
        {
            // A snapshot of the scene; objects passed to Destroy earlier in this frame are still
            // found until the frame ends.
            collectList = new List<BallBalanceCollectables>(FindObjectsOfType<BallBalanceCollectables>());
        }
        public void TakeCollectable(BallBalanceCollectables Collectable)
        {

            

            // The object is taken out of this frame's list first, so the check below counts it as
            // gone even though Destroy only takes effect at the end of the frame.
            collectList.Remove(Collectable);
            Destroy(Collectable.gameObject);



            // Taking the last collectable wins: a list of 1 drops to 0 and GameOver(true) runs.
            if (collectList.Count == 0)
            {
                GameOver(true);
            }
        }
    }
}
