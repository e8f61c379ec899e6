/*
 * Runs a brick-breaker session as a singleton. SetSceneDm stores the data bundle, picks the
 * current stage and calls Restart, which may show an ad before resetting the base scene and
 * instantiating the current level's brick prefab. Ball and brick scripts report back through
 * UpdateLives, UpdateScore, DestroyBrick and PlaySFX. Losing the last life or the last brick ends
 * the level once, through GameOver, which builds the score view and, on a win, awards stars and
 * skill coins.
 */
using Assets.Scripts.Common.CommonComps.PrefabProvider;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Reward;
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.BrickBreaker
{
    public class BrickBreakerGameManager : MultiStageBaseGameScene<BrickBreakerGameDm, BrickBreakerGameDm, BrickBreakerGameStageDm>
    {
        public GameObject paddle;
        public int lives;
        public const int DEFAULT_LIVES_COUNT = 3;
        public int score;
        public TextMeshProUGUI livesText;
        public TextMeshProUGUI scoreText;
        public bool gameOver;
        public GameObject sendBallButton;
        /// <summary>
        /// Set in SetSceneDm before Restart, because the ball, the bonuses and level loading all
        /// reach the manager through it.
        /// </summary>
        public static BrickBreakerGameManager Instance;
        /// <summary>
        /// Live bricks of the current level, collected when it loads; an empty list means the level
        /// is won.
        /// </summary>
        public List<BrickScript> bricks;
        public Transform[] levels;
        public int currentLevelIndex = 0;
        private global::App.EvneMex.BundleResDm dataBundle;
        private Transform currentLevelView;
        public InputField highScoreInput;
        public Text highScoreText;

        public override void SetSceneDm(global::App.EvneMex.SceneResDm sceneDm, ValnoVo starter)
        {
            Application.targetFrameRate = 30; //Bu şekilde yazılınca target fps 30 oluyor.
            Debug.Log("StarterFps: " + Application.targetFrameRate);
            base.SetSceneDm(sceneDm, starter);
            dataBundle = sceneDm.GetBundle("game_brick_breaker_data");
            // Defaults to the first stage when no level was chosen, so stageList must hold at
            // least one stage.
            if (gameDm.currentLevel == null)
            {
                gameDm.currentLevel = gameDm.stageList[0];

            }

            Instance = this;

            Restart();
        }

        /// <summary>
        /// Maps each sound event to the clip name played through the base scene's sfx player; an
        /// enum value with no case plays nothing.
        /// </summary>
        public void PlaySFX(BrickBreakerSFX name)
        {
            switch (name)
            {
                case BrickBreakerSFX.BrickExplosion:
                    sfx.Play("Explosion_04");
                    break;
                case BrickBreakerSFX.BrickHit:
                    sfx.Play("Footstep_Gravel_1");
                    break;
                case BrickBreakerSFX.BulletFire:
                    sfx.Play("Laser_01");
                    break;
                case BrickBreakerSFX.PowerDown:
                    sfx.Play("yanlis1");
                    break;
                case BrickBreakerSFX.PowerUp:
                    sfx.Play("Power_Pick_Up_06");
                    break;
                case BrickBreakerSFX.BallSpeedDown:
                    sfx.Play("Bloops_01");
                    break;
                case BrickBreakerSFX.BallSpeedUp:
                    sfx.Play("effect1");
                    break;
                case BrickBreakerSFX.PaddleHit:
                    sfx.Play("BrickBreaker_bounceSound");
                    break;
                case BrickBreakerSFX.BallThrown:
                    sfx.Play("Blips_14");
                    break;
                case BrickBreakerSFX.BallFall:
                    sfx.Play("Kaybettin1");
                     break;

            }
        }



        public void ToggleSendBallButton(bool showButton)
        {
            sendBallButton.SetActive(showButton);
        }

        public override void Restart()
        {
            Action restartAction = () =>
            {
                base.Restart();
                LoadCurrentLevel();
            };

            // When NextBool is true, the reset is passed to the ad call as its callback; otherwise
            // it runs at once.
            if (RandomUtil.NextBool())
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(restartAction);
            else
                restartAction();
        }

        public void UpdateLives(int changeInLives)
        {
            lives += changeInLives;
            // Lives are clamped at zero and the loss is reported; GameOver ignores repeats, so
            // further falls after game over do nothing more.
            if (lives <= 0)
            {
                lives = 0;
                GameOver(false);
            }

            livesText.text = "" + lives;
        }

        public void UpdateScore(int points)
        {
            score += points;
            scoreText.text = "" + score;
        }

        public void DestroyBrick(BrickScript brick)
        {
            bricks.Remove(brick);
            Destroy(brick.gameObject);
            Debug.Log("brick destroyed, bricksList size = " + bricks.Count);
            // The win is detected here, on the removal that empties the list.
            if (bricks.Count <= 0)
            {
                GameOver(true);
            }
        }

        private void LoadCurrentLevel()
        {
            LoadLevel(gameDm.currentLevel.index);
            paddle.GetComponent<PaddleScript>().PaddleStart();
        }


        private void LoadLevel(int levelIndex)
        {
            if (currentLevelView)
            {
                // Immediate destroy keeps the old level's bricks out of the FindObjectsOfType
                // search below.
                DestroyImmediate(currentLevelView.gameObject);
            }

            // An out-of-range index leaves the old level destroyed and nothing loaded, with lives,
            // score and gameOver unchanged.
            if (levelIndex < 0 || levelIndex > gameDm.stageList.Count - 1)
            {
                return;
            }

            // Level prefabs are numbered from 1, so index 0 loads "Bricks Level 1".
            var levelPrefab = dataBundle.LoadAsset<GameObject>("Bricks Level " + (levelIndex + 1));

            gameDm.SetCurrLevel(levelIndex);
            currentLevelView = Instantiate(levelPrefab, Vector2.zero, Quaternion.identity).transform;
            lives = DEFAULT_LIVES_COUNT;
            score = 0;
            livesText.text = "" + lives;
            scoreText.text = "" + score;
            // FindObjectsOfType returns only active objects, and the old level was already
            // destroyed, so the list holds the active bricks of the new level.
            bricks = new List<BrickScript>(FindObjectsOfType<BrickScript>());
            // Clearing the flag lets the ball leave its parked state and lets GameOver run again.
            gameOver = false;
        }


        private void GameOver(bool isWin)
        {
            // The flag makes GameOver run once per level, whichever of the lives or bricks checks
            // fires first.
            if (gameOver) return;

            var scrDm = RewardService.ins.CreateGameScoreVM();
            scrDm.isWin = isWin;
            scrDm.showNextStageBtn = isWin;

            scrDm.score = score;
            if (isWin)
            {
                //Score Clac.
                //Score Clac.
                int starCount = (int)Math.Min(Math.Ceiling(DEFAULT_LIVES_COUNT * (lives / (float)DEFAULT_LIVES_COUNT)), 3);
                // The star formula reduces to the remaining lives capped at 3: 2 lives left gives
                // Ceiling(3 * 2/3) = 2 stars.
                scrDm.starCount = starCount;
                //Score Clac.
                //Score Clac.
                //Skill Coin Clac.
                int skillCoinEarned = 2 * starCount * (gameDm.currentLevel.index + 1);
                // Coins are 2 per star per level number, so 2 stars on the second level (index 1)
                // give 2 * 2 * 2 = 8.
                rs.AddSkillCoin(skillCoinEarned);
                gameDm.OnCurrentModelCompleted(scrDm.starCount);
                //Skill Coin Clac.
                //Skill Coin Clac.
            }
            starter.ShowScoreScreen(scrDm);

            gameOver = true;
        }

        public override void DestroyGame()
        {
            base.DestroyGame();
            Destroy(gameObject);
            // Lowers the frame-rate target again on leaving the game; SetSceneDm set it to 30 on
            // entry.
            Application.targetFrameRate = 16;
            Debug.Log("Destroy: " + gameObject + "/ FPS: " + Application.targetFrameRate);
        }
    }
}
