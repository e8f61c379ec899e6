/*
 * Runs a Sapan level. SetSceneDm loads the data bundle, creates a prefab provider, registers with
 * the timer, sets the static Instance and calls Restart. Restart, possibly after an ad, reloads
 * the current level at the end of the frame: it instantiates the LevelN prefab, positions it by
 * its pivot child and collects its crates and cannonballs. RemoveCrate and RemoveCannonball shrink
 * those lists, advancing progress or loading the next ball. Every 2 s, Update treats no crates as
 * a win and no balls as a loss, and GameOver computes score and stars.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.CommonComps.PrefabProvider;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Assets.Scripts.Games.Sapan.GameModel;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Reward;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using UnityEngine.Audio;



namespace Assets.Scripts.Games.Sapan
{
    public class SapanGameManager : MultiStageBaseGameScene<SapanGameDm, SapanGameDm, SapanGameStageDm>, IGameTimerListener
    {
        #region PROPERTIES

        public int lives;
        public int score;
        /// <summary>
        /// Once set, it stops CheckGameOver; LoadLevel clears it.
        /// </summary>
        public bool gameOver;
        public GameObject gameOverPanel;
        public float upExtraForce;
        public float launchPower;



        BundleResDm dataBundle;
        [NonSerialized]
        public BundlePrefabProvider prefabProvider;

        /// <summary>
        /// Null until the first LoadLevel. CheckGameOver reads both after its first 2 s countdown.
        /// </summary>
        List<Crate> _crates;
        List<Cannonball> _cannonballs;

        private Transform ground;




        public GameBackwardTimerVertical timerView;
        public Sapan sapanObj;
        public static SapanGameManager Instance;
        Transform currentLevelView;

        /// <summary>
        /// Holds -1 until LoadLevel records the level's starting counts, which GameOver and
        /// RemoveCrate compute from.
        /// </summary>
        [SerializeField]
        private int _initialNumberOfCrates = -1;
        [SerializeField]
        private int _initialNumberOfCannonballs = -1;

        #endregion

        #region THE MONOBEHAVIOUR

        public enum SapanSFX
        {
            CrateHit,
            CrateExplosion,
            SapanStretch,
            SapanRelease,
        }

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            // Raised to 30 for play; DestroyGame lowers it to 16.
            Application.targetFrameRate = 30;
            Debug.Log("StarterFps: " + Application.targetFrameRate);
            base.SetSceneDm(sceneDm, starter);

            dataBundle = sceneDm.GetBundle("game_sapan_data");
            prefabProvider = gameObject.AddComponentAsChild<BundlePrefabProvider>("prefab_provider");

            prefabProvider.InitProvider(dataBundle);

            timerView.RegisterListener(this);
            // LoadLevel replaces this with the stage's time before the timer restarts.
            timerView.startSecond = 10;
            // Needs an object tagged Ground in the scene; without one, FindGameObjectWithTag
            // returns null and .transform throws.
            ground = GameObject.FindGameObjectWithTag("Ground").transform;
           
            // Sapan reaches this manager through the static Instance for its sounds.
            Instance = this;
            Debug.Log("oyun hazır..." + gameDm.foo);

            Debug.Log(" current Dm ::   " + (gameDm == null));
            // Chooses currLevelIndex only when no level has been chosen yet.
            if (gameDm.currentLevel == null)
            {
                gameDm.SetCurrLevel(currLevelIndex);
            }

            Restart();
        }

        #endregion

        public int currLevelIndex = 0;

        public void PlaySFX(SapanGameManager.SapanSFX name)
        {

            switch (name)
            {
               

                case SapanGameManager.SapanSFX.SapanStretch:
                    sfx.Play("Sapan_sapanStretch");
                    break;
                case SapanGameManager.SapanSFX.SapanRelease:
                    sfx.Play("Sapan_sapanRelease");
                    break;
                case SapanGameManager.SapanSFX.CrateHit:
                    sfx.Play("Sapan_crateHit");
                    break;
                case SapanGameManager.SapanSFX.CrateExplosion:
                    sfx.Play("Sapan_crateExplosion");
                    break;
                  
            }
        }



        /// <summary>
        /// When RandomUtil.NextBool returns true, the reload waits for the ad to finish. In either
        /// case the reload is deferred to the end of the frame through TriggerInNextFrame.
        /// </summary>
        public override void Restart()
        {


            Action adsFinishAction = () =>
            {
                base.Restart();
                StartCoroutine(TriggerInNextFrame(ReloadCurrentLevel));
            };

            if (RandomUtil.NextBool())
            {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(adsFinishAction);
            }
            else
            {
                adsFinishAction();
            }
        }

        IEnumerator TriggerInNextFrame(Action act)
        {
            yield return new WaitForEndOfFrame();
            act();
        }


        /// <summary>
        /// Only logs; running out of time does not end the level here.
        /// </summary>
        public void OnTimeOut()
        {

            Debug.Log("zaman doldu!");
        }

        public void Tick(float time)
        {

            Debug.Log("tick event " + (time));
        }

        // Update is called once per frame
        void Update()
        {
            CheckGameOver();
        }

        /// <summary>
        /// Seconds left until the next game-over check; reset to 2 each time it runs out.
        /// </summary>
        public float isGameOverCheckPeriod = 2;
        private void CheckGameOver()
        {
            if (gameOver)
            {
                return;
            }
            // At 30 fps a frame takes about 0.033 s, so a check runs roughly every 60 frames.
            isGameOverCheckPeriod -= Time.deltaTime;
            if (isGameOverCheckPeriod <= 0)
            {
                isGameOverCheckPeriod = 2;
            } else
            {
                return;
            }

            // Crates are checked first, so clearing the last crate with the last ball counts as a
            // win.
            if (_crates.Count <= 0)
            {
                Debug.Log("gameOver _crates.Count = " + _crates.Count);
                gameOver = true;
                GameOver(true);
            } else if (_cannonballs.Count <= 0)
            {

                // GameOver sets gameOver itself, so a loss also stops further checks.
                this.GameOver(false);

            }
        }


        private void GameOver(Boolean isWin)
        {
            Assets.Scripts.Games.Common.GameScoreView.GameScoreVM scoreVM = RewardService.ins.CreateGameScoreVM();



            scoreVM.isWin = isWin;
            scoreVM.showNextStageBtn = isWin;
            int totalUsedBallCount = Math.Max(1, _initialNumberOfCannonballs - _cannonballs.Count);
            Debug.Log("totalUsedBallCount " + totalUsedBallCount);

            int totalExplodedCrateCount = _initialNumberOfCrates - _crates.Count;
            Debug.Log("totalExplodedCrateCount " + totalExplodedCrateCount);

            // At least one ball counts as used, so the divisor is never zero.
            // Example: 4 crates from 2 balls gives a ratio of 2.
            float explodedCrateVsUsedBallRatio = (float)totalExplodedCrateCount / (float)totalUsedBallCount;
            Debug.Log("explodedCrateVsUsedBallRatio " + explodedCrateVsUsedBallRatio);

            // The ratio is truncated before multiplying: 2.5 gives 200, not 250.
            scoreVM.score = (int)(explodedCrateVsUsedBallRatio) * 100;

            if (isWin)
            {
                // Stars are ceil(ratio × 2.1), capped at 3: a ratio of 1 gives ceil(2.1) = 3, and
                // 0.5 gives ceil(1.05) = 2.
                scoreVM.starCount = (int)Math.Min(Math.Ceiling(explodedCrateVsUsedBallRatio * 2.1), 3);
                // Coins also use the truncated ratio: 1.8 gives 1 × 5 = 5.
                this.rs.AddSkillCoin((int)explodedCrateVsUsedBallRatio * 5);
                gameDm.OnCurrentModelCompleted(scoreVM.starCount);
            }
            this.starter.ShowScoreScreen(scoreVM);
            this.gameOver = true;
        }

        /// <summary>
        /// After the base teardown, destroys this manager's object and lowers the target frame rate
        /// to 16.
        /// </summary>
        public override void DestroyGame()
        {
            base.DestroyGame();
            Destroy(this.gameObject);
            Application.targetFrameRate = 16;
            Debug.Log("Destroy: " + this.gameObject + "/ FPS: " + Application.targetFrameRate);
        }

        #region Life Cycle

        /// <summary>
        /// Does nothing when no level is loaded. Otherwise it removes the ball and, after 1 s,
        /// calls PutNextCannonball on the slingshot through Invoke by method name, so renaming that
        /// method breaks this call.
        /// </summary>
        public void RemoveCannonball(Cannonball cannonball)
        {
            if (currentLevelView && _cannonballs != null)
            {
                _cannonballs.Remove(cannonball);
                this.sapanObj.Invoke("PutNextCannonball", 1);

            }
        }
        /// <summary>
        /// Progress is the destroyed share of the starting crates: 10 crates with 4 left gives 1 −
        /// 0.4 = 0.6.
        /// </summary>
        public void RemoveCrate(Crate crate)
        {
            if (currentLevelView && _crates != null)
            {
                _crates.Remove(crate);

                coinProgressView.ProgressTo(1 - ((float)_crates.Count / _initialNumberOfCrates));
            }
        }

        private void ReloadCurrentLevel()
        {
            this.LoadLevel(gameDm.currentLevel.index);
        }

        /// <summary>
        /// Destroys the previous level view first, even when the index then proves out of range,
        /// which leaves no level loaded. The timer start is read from currentLevel before
        /// SetCurrLevel runs.
        /// </summary>
        private void LoadLevel(int levelIndex)
        {
            Debug.Log("LoadLevel() = " + levelIndex);
            timerView.startSecond = gameDm.currentLevel.time;
            if (currentLevelView)
            {
                DestroyImmediate(currentLevelView.gameObject);

            }

            if (levelIndex < 0 || levelIndex > gameDm.stageList.Count - 1)
            {
                return;
            }

            // Prefab names count from 1, so index 0 loads Level1.
            GameObject levelPrefab = dataBundle.LoadAsset<GameObject>("Level" + (levelIndex + 1));


            gameDm.SetCurrLevel(levelIndex);

            currentLevelView = GameObject.Instantiate(levelPrefab).transform;
            this.sapanObj = currentLevelView.GetComponentInChildren<Sapan>();
            var pivotImage = currentLevelView.Find("pivot");

            var offset = pivotImage.localPosition;


            // Places the level so its pivot child lands on the front camera's bottom-left viewport
            // corner, for an unscaled root; z is forced to 0.
            var centerPositionOnScreen = SceneMediator.ins.sceneCompManager.GetFrontCamera().ViewportToWorldPoint(new Vector2(0, 0)) - offset;


            currentLevelView.transform.position = new Vector3(centerPositionOnScreen.x, centerPositionOnScreen.y, 0);
            _crates = new List<Crate>(currentLevelView.GetComponentsInChildren<Crate>());
            _cannonballs = new List<Cannonball>(currentLevelView.GetComponentsInChildren<Cannonball>());

            // The starting counts come from the prefab's active children.
            _initialNumberOfCannonballs = _cannonballs.Count;
            _initialNumberOfCrates = _crates.Count;


            coinProgressView.ResetView();
            // Loads the first ball; gameOver is cleared only after the new lists exist.
            sapanObj.PutNextCannonball();
            gameOver = false;

            timerView.Restart();
        }

        #endregion
    }
}
