/*
 * Runs the off-road race scene. SetSceneDm raises the frame rate, fetches the level bundle,
 * defaults to the first stage, publishes the static Instance and registers as the timer listener;
 * Restart, sometimes behind an ad, then loads the current level. LoadLevel swaps in the level
 * prefab, sets the paused timer from the stage's timeLimit and queues a 3-2-1 countdown, and only
 * when that popup queue finishes does the timer start and gameOver clear. CarController reads
 * Instance and gameOver on every physics step, so gameOver also gates car input and physics.
 * GameOver, reached from the timeout or the car's triggers, scores a run once and shows the score
 * screen.
 */
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameComps.GmTextNotifier;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.Reward;
using System;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Games.Common;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

namespace Assets.Scripts.Games.AraziYarisi
{
    [RequireComponent(typeof(SpriteShapeRenderer))]
    public class AraziYarisiGameManager : MultiStageBaseGameScene<AraziYarisiGameDm, AraziYarisiGameDm, AraziYarisiGameStageDm>, IGameTimerListener
    {
        public int score;
        public TextMeshProUGUI scoreText;
        /// <summary>
        /// Shared gate: true during the countdown and after a run ends, which blocks car input and
        /// makes further GameOver calls return early.
        /// </summary>
        public bool gameOver;
    
        private BundleResDm dataBundle;

        /// <summary>
        /// Set in SetSceneDm; CarController reaches the timer, the engine sound players and
        /// gameOver through it.
        /// </summary>
        public static AraziYarisiGameManager Instance;
        private Transform currentLevelView;

        public int noOfLevels;
        public CarController car;
        public GameBackwardTimerVertical timer;
        public GmTextNotifierManager textNotifierManager;
        public GameObject controlButtonsPanel;
        public GmEffectPlayer defaultEngineSFX;
        public GmEffectPlayer gasBreakEngineSFX;
        public CinemachineVirtualCamera followingCamera;
        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            Application.targetFrameRate = 30;
            Debug.Log("StarterFps: " + Application.targetFrameRate);
            base.SetSceneDm(sceneDm, starter);
            dataBundle = sceneDm.GetBundle("game_arazi_yarisi_data");

            // A currentLevel that is already set is kept, so the game reloads the stage chosen
            // earlier rather than falling back to the first one.
            if (gameDm.currentLevel == null)
            {
                gameDm.currentLevel = gameDm.stageList[0];
            }
            else Debug.Log("QuitArazi");

            Instance = this;
            if (RallarexConfig.isPc)
            {
                controlButtonsPanel.SetActive(false);
            }

            timer.RegisterListener(this);

            // The engine players must exist before the car runs, because CarController starts and
            // stops them from FixedUpdate.
            InitializeSFXPlayers();
            Restart();
        }

        public override void Restart()
        {
            Action action = () =>
            {
                base.Restart();
                LoadCurrentLevel();
            };

            // When RandomUtil.NextBool is true, the restart is passed to the ad service as a
            // callback instead of running here.
            if (RandomUtil.NextBool())
            {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(action);
            }
            else
            {
                action();
            }
        }

        private void LoadCurrentLevel()
        {
            LoadLevel(gameDm.currentLevel.index);
        }

        public void GameOver(bool isWin)
        {
            if (gameOver)
            {
                return;
            }
            gameOver = true;
            timer.Pause();

            GameScoreVM model = RewardService.ins.CreateGameScoreVM();
            model.isWin = isWin;
            model.showNextStageBtn = isWin;

            //Geçerli seviyeyi al

            int lvlInd = gameDm.currentLevel.index + 1;

            float decayFactor = (float)timer.progressRatio;

            // Example: the second stage (index 1) gives lvlInd 2; with progressRatio 0.5,
            // finalScore = (10 + 1) * 100 = 1100, and the stars below are ceil(2 * 0.5 * 3) = 3.
            float finalScore = (5 * lvlInd + decayFactor * lvlInd) * 100;

            int carpan = (int)Math.Ceiling(2 * decayFactor * 3f);

            model.score = (int)Math.Ceiling(finalScore);
     
            // Stars, stage completion and skill coins (finalScore / 100, which is 11 in the
            // example) are granted only on a win; a loss still shows the score screen.
            if(isWin)
            {
                model.starCount = carpan;
                gameDm.OnCurrentModelCompleted(model.starCount);
                rs.AddSkillCoin((int)(finalScore/100));
            }

            starter.ShowScoreScreen(model);

        }

        private void LoadLevel(int levelIndex)
        {
            Debug.Log("LoadLevel() = " + levelIndex);

            // Keeps car input and GameOver locked out until the countdown queue below finishes.
            gameOver = true;
            if (currentLevelView)
            {
                DestroyImmediate(currentLevelView.gameObject);
            }
        
            // An out-of-range index returns after the old level is already destroyed, which leaves
            // no level loaded and gameOver true.
            if (levelIndex < 0 || levelIndex > gameDm.stageList.Count - 1)
            {
                return;
            }

            // Prefabs are named by a 1-based number, so index 0 loads "Level 1".
            GameObject prefab = dataBundle.LoadAsset<GameObject>("Level " + (levelIndex + 1));
            gameDm.SetCurrLevel(levelIndex);
            timer.startSecond = gameDm.currentLevel.timeLimit;
            timer.Restart();
            // The timer is reset to the stage limit but held paused through the countdown.
            timer.Pause();
   

            currentLevelView = Instantiate(prefab).transform;
            // The car is found by type across the scene, not taken from the new instance; the
            // camera and the button events use whichever CarController this returns.
            car = GameObject.FindObjectOfType<CarController>();
           
            followingCamera.Follow = car.transform;

   
            // The "3" popup has no onStart hook, so its tick plays here; each later popup plays
            // its own tick when it starts, and the start text uses a different clip.
            sfx.Play("collect_point_003_24875", 1);
            textNotifierManager.AddPopupText("3", 1);
            textNotifierManager.AddPopupText("2", 1).onStart = () => sfx.Play("collect_point_003_24875", 1);
            textNotifierManager.AddPopupText("1", 1).onStart = () => sfx.Play("collect_point_003_24875", 1);
            textNotifierManager.AddPopupText(LangDm.TLcl("start", "BAŞLA").ToUpperInvariant(), 1.2f).onStart = () => sfx.Play("collect_point_004_24876", 1);
            // Assigning the handler replaces the one from any earlier load, so each load starts
            // the timer once.
            textNotifierManager.onQueueCompleted = () =>
            {
                timer.StartTimer();
                gameOver = false;
            };
        }

        public override void DestroyGame()
        {
            base.DestroyGame();

            Destroy(gameObject);
            // Lowers the frame rate from the game's 30 to 16 once the scene is destroyed.
            Application.targetFrameRate = 16;
            Debug.Log("Destroy: " + gameObject + "/ FPS: " + Application.targetFrameRate);
        }

        public void PlaySFX(string name)
        {
            sfx.Play(name);
        }
        public void InitializeSFXPlayers()
        {
            defaultEngineSFX = GmEffectPlayer.CreateInstance(transform);
            gasBreakEngineSFX = GmEffectPlayer.CreateInstance(transform);
        }

        public void Tick(float time)
        {
            // The timer calls this on each tick; below minWarningTime, every tick shakes the timer
            // display.
            if (time < timer.minWarningTime)
            {
                timer.PlayShakeAnim();
            }
        }

        public void OnTimeOut()
        {
            Debug.Log("OnTimeOut GameOver");
            GameOver(false);
        }

        public void OnPlayerControlButtonEvent(string eventName)
        {
            // With no car set, all events are ignored, and names not listed below do nothing.
            if (!car) return;
            switch (eventName)
            {
                case "GASBUTTON_DOWN":
                    car.OnGasPointerDown();
                    break;
                case "BREAKBUTTON_DOWN":
                    car.OnBreakPointerDown();
                    break;
                case "BREAKBUTTON_UP":
                    car.OnBreakPointerUp();
                    break;
                case "GASBUTTON_UP":
                    car.OnGasPointerUp();
                    break;
            }
        }


    }
}
