/*
 * Runs the archery game scene: loading the chosen stage's prefab, keeping score and a countdown,
 * and turning the result into stars and skill coins. SetSceneDm is the entry point; it publishes
 * the static Instance, loads the data bundle, picks the first stage if none is set and calls
 * Restart, which may show an ad before reloading the level. The timer's timeout calls GameOver,
 * which reports the result to the game data and the score screen.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Reward;
using TMPro;
using UnityEngine;
using GameScoreView = Assets.Scripts.Games.Common.GameScoreView;

namespace Assets.Scripts.Games.Okcu
{
    public class OkcuGameManager : MultiStageBaseGameScene<OkcuGameDm, OkcuGameDm, OkcuGameStageDm>, IGameTimerListener
    {
        public enum OkcuSFX
        {
            None,
            ArrowShoot,
            BalloonPop,
            TahtaHit,
        }
        /// <summary>
        /// Set in SetSceneDm; scene objects such as the destroyer field reach the manager through
        /// it.
        /// </summary>
        public static OkcuGameManager Instance;
        public int score;
        public TextMeshProUGUI scoreText;
        public Bow bow;
        public global::App.EvneMex.BundleResDm dataBundle;
        private GameObject currentLevelView;
        public bool gameOver = false;
        public GameBackwardTimerVertical timerView;
        
        /// <summary>
        /// Chosen in LoadLevel from the stage name and used by GameOver to pick the score scale.
        /// </summary>
        public OkcuLevelType currentLevelType = OkcuLevelType.DartBoard;
        
        public int totalArrowsShooted = 0;
        public enum OkcuLevelType
        {
            DartBoard,
            Balloons
        }


        public override void SetSceneDm(global::App.EvneMex.SceneResDm sceneDm, ValnoVo starter)
        {
            Instance = this;

            // Raised to 30 while the game runs; DestroyGame drops it to 16 on exit.
            Application.targetFrameRate = 30;
            Debug.Log("StarterFps: " + Application.targetFrameRate);

            base.SetSceneDm(sceneDm, starter);

            dataBundle = sceneDm.GetBundle("game_okcu_data");

            if (this.gameDm.currentLevel == null)
            {
                this.gameDm.currentLevel = this.gameDm.stageList[0];
            }

            Restart();
            timerView.RegisterListener(this);
        }


        public void PlaySFX(OkcuSFX sfxName)
        {
            switch (sfxName)
            {
                case OkcuSFX.ArrowShoot:
                    this.sfx.Play("Okcu_ArrowShoot", 1f);
                    break;
                case OkcuSFX.BalloonPop:
                    this.sfx.Play("Okcu_BalloonPop", 1f);
                    break;

                case OkcuSFX.TahtaHit:
                    this.sfx.Play("Okcu_TahtaHit", 1f);
                    break;
                

            }
        }
        public void UpdateScore(int scoreUpdateAmount)
        {
            this.score += scoreUpdateAmount;
            this.scoreText.text = score + "";
        }
        public override void Restart()
        {
            // Wrapped in an action so the reload can either run at once or be handed to the ad
            // call.
            System.Action action = () =>
            {
                base.Restart();

                LoadCurrentLevel();
            };

            if (
              RandomUtil.NextBool()
              )
            {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(action);
            }
            else
            {
                action.Invoke();
            }
        }
        private void LoadCurrentLevel()
        {
            LoadLevel(gameDm.currentLevel.index);
        }

        /// <summary>
        /// <para>Verilen seviyeyi yükler.</para>
        /// </summary>
        private void LoadLevel(int levelIndex)
        {
            score = 0;
            scoreText.text = score + "";
            // The countdown restarts from the stage's time limit before the level object is
            // rebuilt.
            timerView.startSecond = gameDm.currentLevel.timeLimit;
            timerView.Restart();

            // The old level is removed before the name check, so an unknown stage name leaves no
            // level on screen and gameOver untouched.
            if (currentLevelView) Destroy(currentLevelView);

            switch (gameDm.currentLevel.name)
            {
                case "DartBoard":
                    currentLevelType = OkcuLevelType.DartBoard;
                    break;
                case "Balloons":
                    currentLevelType = OkcuLevelType.Balloons;
                    break;
                default:
                    return;

            }
            GameObject foundLevel = dataBundle.LoadAsset<GameObject>(gameDm.currentLevel.levelPrefab);
            // The prefab comes from currentLevel, while levelIndex is only stored as the current
            // level here.
            gameDm.SetCurrLevel(levelIndex);
            currentLevelView = Instantiate(foundLevel);
            gameOver = false;


        }

        public void GameOver(bool isWin)
        {
            GameScoreView.GameScoreVM gameScoreVM = RewardService.ins.CreateGameScoreVM();
            gameScoreVM.isWin = isWin;
            gameScoreVM.showNextStageBtn = isWin;
            gameScoreVM.score = score;
            float maxScore = 1;
            if (currentLevelType == OkcuLevelType.Balloons)
            {
                maxScore = 1.5f;
            }
            else if (currentLevelType == OkcuLevelType.DartBoard)
            {
                maxScore = 4.5f;
            }
            // Expected maximum score for the time limit. A DartBoard stage of 60 seconds gives 50
            // * 60 / 4.5 = 666.7; a score of 300 is 45 percent, which yields ceil(1.35) = 2 stars
            // and ceil(9) = 9 skill coins. Stars are capped at 3 while coins are not.
            float maxScoreByTimer = 50 * gameDm.currentLevel.timeLimit / maxScore;
            float scorePercentage = score / maxScoreByTimer;
            int starCount = Mathf.Min(Mathf.CeilToInt(scorePercentage * 3), 3);
            int skillCoinCount = Mathf.CeilToInt(20 * scorePercentage);
            gameScoreVM.starCount = starCount;
            rs.AddSkillCoin(skillCoinCount);
            this.gameDm.OnCurrentModelCompleted(gameScoreVM.starCount);
            starter.ShowScoreScreen(gameScoreVM);
            gameOver = true;
        }
        public override void DestroyGame()
        {
            base.DestroyGame();
            Destroy(this.gameObject);
            Application.targetFrameRate = 16;
            Debug.Log("Destroy: " + this.gameObject + "/ FPS: " + Application.targetFrameRate);
        }

        public void ReloadArrow()
        {
            // Called after the old arrow is destroyed, so the reference is cleared before a new
            // arrow is placed.
            bow.currentArrow = null;
            bow.PutNewArrow();
        }

        public void Tick(float time)
        {
        }

        public void OnTimeOut()
        {
            Debug.Log("timeout");
            // Running out of time ends the stage as a win; the star count then comes only from the
            // score.
            GameOver(true);
        }

     
    }
}
