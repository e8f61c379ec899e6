/*
 * Runs a ZipZip level session. SetSceneDm picks the first stage when none is set, publishes the
 * static Instance that the player, body and hazard scripts call, registers for timer callbacks and
 * calls Restart. Restart may route through an ad before LoadLevel builds the level and resets
 * score, stars, timer and health. During play, collisions feed UpdateScore,
 * IncrementTotalCollectedStars and LoseHealth; a Big star calls GameOver(true) and a timeout calls
 * GameOver(false). The gameOver flag makes GameOver act once per level and stops player input
 * until the next load.
 */
using System;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Reward;
using Cinemachine;
using App.EvneMex;
using UnityEngine;
using TMPro;
using DG.Tweening;
using Assets.Scripts.Common.Extensions;

namespace Assets.Scripts.Games.ZipZip
{
    public class ZipZipGameManager : MultiStageBaseGameScene<ZipZipGameDm, ZipZipGameDm, ZipZipGameStageDm>, IGameTimerListener
    {
        public const int FULL_HEALTH = 3;
        public BundleResDm dataBundle;
        public GameObject gameScene;
        /// <summary>
        /// Assigned in SetSceneDm; other scripts reach the manager only through this field.
        /// </summary>
        public static ZipZipGameManager Instance;

        [HideInInspector]
        public bool gameOver;
        /// <summary>
        /// Sum of GetPoint values, kept separate from totalCollectedStars, which counts pickups.
        /// </summary>
        public int score;

        public TextMeshProUGUI starsText;

        public GameObject[] FinishStar; 
        private GameObject currentLevelObj;

        public CinemachineVirtualCamera followingCamera;

        //Animasyon
        public GameObject StarsPanel;

        public GameObject greenS, orangeS, pinkS, yellowS, blueS;

        public GameObject healthBar;

        private PlayerController currentPlayer;

        public GameBackwardTimerVertical timer;

        private int currentHealth;
        private int totalCollectedStars;
        /// <summary>
        /// Counts every active Stars component in the level, Big and Enemy ones included, while
        /// only the other types increase totalCollectedStars.
        /// </summary>
        private int totalStarsInLevel;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            // Raised to 30 while this game runs; DestroyGame lowers it to 16.
            Application.targetFrameRate = 30;
            Debug.Log("StarterFps: " + Application.targetFrameRate);
            base.SetSceneDm(sceneDm, starter);
            dataBundle = sceneDm.GetBundle("game_zipzip_data");
            if (gameDm.currentLevel == null)
            {
                gameDm.currentLevel = gameDm.stageList[0];
            }
            // Set before Restart so the new level's scripts find this manager.
            Instance = this;
            timer.RegisterListener(this);
            Restart();
        }
        public enum ZipZipSFX { StarCollect, HealthLost, Bouncing }
        public void PlaySFX(ZipZipSFX name)
        {
            switch (name)
            {
                case ZipZipSFX.StarCollect:
                    sfx.Play("collect_point_002_24874");
                    break;
                case ZipZipSFX.HealthLost:
                    sfx.Play("error_tone_008_24926");
                    break;
                case ZipZipSFX.Bouncing:
                    sfx.Play("effect1");
                    break;
            }
        }

        public override void Restart()
        {
            // A local function, so the same reload either runs at once or is passed to
            // ShowRewardOrInterstitalAd.
            void OnRestart()
            {
                base.Restart();
                LoadCurrentLevel();
            }

            if (RandomUtil.NextBool())
            {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(OnRestart);
            }
            else
            {
                OnRestart();
            }
        }

        private void LoadCurrentLevel()
        {
            LoadLevel(gameDm.currentLevel.index);
        }

        public void GameOver(bool isWin)
        {
            // A second call, such as a timeout after a win, is ignored.
            if (gameOver) return;
            timer.Pause();
            gameOver = true;
            // Freezing the body stops its physics while the score screen shows.
            currentPlayer.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            GameScoreVM m = RewardService.ins.CreateGameScoreVM();
            m.isWin = isWin;
            m.showNextStageBtn = isWin;
            m.score = score;
            if (isWin)
            {
                // Example: progressRatio 0.45, 7 stars and 2 health give 4 + 1 + 2 = 7 skill
                // coins, since the cast and the integer division both truncate.
                int addedSkillNum = (int)(timer.progressRatio * 10) + totalCollectedStars / 5 + currentHealth;
                // Example: 7 of 10 counted stars gives 7 / 10 * 3 = 2.1, which rounds to 2;
                // Math.Min caps the result at 3.
                m.starCount = Math.Min(3, (int)Math.Round((float)totalCollectedStars / totalStarsInLevel * 3));
                gameDm.OnCurrentModelCompleted(m.starCount);
                rs.AddSkillCoin(addedSkillNum);
            }
            starter.ShowScoreScreen(m);
        }

        private void LoadLevel(int levelIndex)
        {
            Debug.Log("LoadLevel() = "+levelIndex);
            // DestroyImmediate removes the old level now rather than at the end of the frame, so
            // FindObjectOfType below finds the new player.
            if (currentLevelObj)
            {
                DestroyImmediate(currentLevelObj.gameObject);
            }
            // An out-of-range index leaves no level loaded and skips every reset below.
            if (levelIndex < 0 || levelIndex > gameDm.stageList.Count - 1) return;
            // Index 0 loads the prefab named "Level 1".
            GameObject gameObj = dataBundle.LoadAsset<GameObject>("Level " + (levelIndex + 1) + "");
            currentLevelObj = Instantiate(gameObj);
            totalStarsInLevel = currentLevelObj.GetComponentsInChildren<Stars>().Length;
            totalCollectedStars = 0;
            score = 0;
            gameDm.SetCurrLevel(levelIndex);
            // The stage's timeLimit from the XML becomes the countdown's start.
            timer.startSecond = gameDm.currentLevel.timeLimit;
            timer.Restart();

            currentPlayer = FindObjectOfType<PlayerController>();
            followingCamera.Follow = currentPlayer.transform;

            // Full health makes UpdateHealthBar show only a child named "3".
            currentHealth = FULL_HEALTH;
            UpdateHealthBar();

            gameOver = false;
        }

        public override void DestroyGame()
        {
            base.DestroyGame();
            Destroy(gameObject);
            Application.targetFrameRate = 16;
            Debug.Log("Destroy: "+gameObject +"/ FPS: "+Application.targetFrameRate);
        }

        public void IncrementTotalCollectedStars()
        {
            totalCollectedStars++;
            starsText.text = ""+totalCollectedStars;
        }
        public void UpdateScore(int UpdateAmount)
        {
            score += UpdateAmount;
        }
        public void LoseHealth()
        {
            currentHealth--;
            UpdateHealthBar();
            Debug.Log(currentHealth);
        }
        private void UpdateHealthBar()
        {
            // Shows only the child whose name equals currentHealth, for example "2" after one hit
            // from full; all other children are hidden.
            foreach (Transform childTransform in healthBar.transform)
            {
                if (childTransform.name == currentHealth.ToString())
                {
                    childTransform.gameObject.SetActive(true);
                }
                else
                {
                    childTransform.gameObject.SetActive(false);
                }
            }
        }

        public void ShowStarCollectAnimation(Stars.StarType type, Vector3 startWorldPosition)
        {
            GameObject starAnimationPrefab = null;
            switch (type)
            {
                case Stars.StarType.Blue:
                    starAnimationPrefab = blueS;
                    break;
                case Stars.StarType.Green:
                    starAnimationPrefab = greenS;
                    break;
                case Stars.StarType.Orange:
                    starAnimationPrefab = orangeS;
                    break;
                case Stars.StarType.Pink:
                    starAnimationPrefab = pinkS;
                    break;
                case Stars.StarType.Yellow:
                    starAnimationPrefab = yellowS;
                    break;
            }

            // Big, Enemy, None and PlayerBody have no prefab, so nothing animates for them.
            if (starAnimationPrefab != null)
            {
                GameObject starAnimationObj = Instantiate(starAnimationPrefab, startWorldPosition, Quaternion.identity);
                // The copy's collider is disabled so it can't trigger BodyController again while
                // it flies.
                starAnimationObj.GetComponent<Collider2D>().enabled = false;
                // Viewport (0.95, 0.95) is near the top-right corner, and z 1 is the distance from
                // the camera; the copy is destroyed when the one-second tween ends.
                starAnimationObj.transform.DOMove(Camera.main.ViewportToWorldPoint(new Vector3(0.95f, 0.95f, 1)), 1f).OnComplete(() =>
                {
                    Destroy(starAnimationObj);
                });
            }
        }

        /// <summary>
        /// Required by IGameTimerListener; does nothing.
        /// </summary>
        public void Tick(float time)
        {
            
        }

        public void OnTimeOut()
        {
            Debug.Log("OnTimeOut GameOver");
            GameOver(false);
        }

    }
}
