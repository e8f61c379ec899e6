/*
 * Runs one maze round: sets up the scene, loads the level image, counts wall hits against a coin
 * meter and a countdown, and ends in a win or loss score screen. SetSceneDm publishes the static
 * instance that the coordinate helpers and sign views read, lets the character pick its
 * controller, subscribes to its wall, end and start events, then calls Restart. Restart may first
 * hand off to an ad, then runs InitLevel, which resets the hit budget and timer and places the
 * character. Winning, failing, timing out or pressing the tick button sets isGameEnd, which blocks
 * joystick moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.EvneMex;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using Assets.Scripts.Games.Labirent.LabirentModel;
using Assets.Scripts.Games.Labirent.LabirentUI;
using Assets.Scripts.Games.Labirent.PlayObjects;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.Reward;
using DG.Tweening;
using UnityEngine;
using GameScoreView = Assets.Scripts.Games.Common.GameScoreView;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Labirent
{
    public class LabirentGameScene : AbstractGameScene, IGameTimerListener
    {
        public ParticleSystem finishSignParticle;
        /// <summary>
        /// Number of wall hits allowed per round; it also scales the progress meter and the coin
        /// reward.
        /// </summary>
        public const int TOTAL_HIT_NUM = 10;
        public LabirentDm data;
        /// <summary>
        /// Static so the character controller can read it in InitController; InitLevel assigns it
        /// before that call.
        /// </summary>
        public static LabirentStageDm stageData;
        private BundleResDm bundleDm;

        private Sprite sourceSprite;

        public LabirentJoisticPointer joisticPointer;

        public LabirentCharacter character;
        public LabirentMazeView maze;
        /// <summary>
        /// Read by LbrCordinateUtils and the sign views to reach the camera and maze sprite;
        /// cleared in OnDestroy.
        /// </summary>
        public static LabirentGameScene instance;
        public Camera cam;
        private bool isStart = false;
        [HideInInspector]
        public bool isGameEnd;
        /// <summary>
        /// Both branches of SetSceneDm set this to true, and InitCharacter reads it to pick the
        /// draw controller.
        /// </summary>
        public static bool onDrawMode = true;
        private int hitCount;
        public GameBackwardTimerVertical timerView;
        private float TIMER_TIME_OUT = 45;

        protected override void RaiseOnAwake()
        {
            base.RaiseOnAwake();
            // InitLevel overwrites this with a per-level value before each round.
            timerView.startSecond = TIMER_TIME_OUT;
        }

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            base.SetSceneDm(sceneDm, starter);
            // Must be set before InitLevel, because the coordinate conversions reach the maze and
            // camera through it.
            instance = this;
            bundleDm = sceneDm.GetBundle("game_labirent");
            timerView.RegisterListener(this);
            Transform uiCanvas = transform.Find("UICanvas");

            if (starter.isLmsGame)
            {
                // The stage is taken from the stageList, which the parser sorts by difficulty, so
                // stageIndex counts in sorted order; a missing parameter gives 0.
                int stageIndex = sceneDm.sceneParams.GetIntValue("stageIndex", 0);

                var mDm = new LabirentXmlParser().ParseAs();
                GameAbsDm.SetCurrentDm(mDm);
                mDm.SetCurrLevel(mDm.stageList[stageIndex]);

                uiCanvas.FindChildByRecursive("BackButton").gameObject.SetActive(false);
                uiCanvas.FindChildByRecursive("joistic").gameObject.SetActive(false);
                LabirentGameScene.onDrawMode = true;
            }
            else
            {
                uiCanvas.FindChildByRecursive("SkipButton").gameObject.SetActive(false);
                LabirentGameScene.onDrawMode = true;
            }



            // InitCharacter assigns currController, so it has to run before the listeners are
            // attached to it.
            character.InitCharacter();

            var ctrl = character.currController;
            ctrl.onHitEnd.AddListener(GameComplateAction);
            ctrl.onHitWall.AddListener(OnHitWall);
            ctrl.onHitStart.AddListener(LevelStartedAction);
            Restart();
        }

        protected override void RaiseOnStart()
        {
            base.RaiseOnStart();
            // The joystick is wired only when it exists and is active; in LMS games it was hidden
            // above, so no listener is added.
            if (joisticPointer && joisticPointer.isActiveAndEnabled)
            { 
                joisticPointer.moveEvent.AddListener(JoisticMoveHandler);
            }
            if (!isStart)
            {
                isStart = true;
                if (sceneDm == null) return;
            }
        }

        private void LevelStartedAction()
        {

        }

        private void OnHitWall()
        {
            // Progress falls by one tenth per hit: after 3 hits hitCount is 7 and the meter shows
            // 0.7; reaching 0 fails the round.
            hitCount--;
            float progress = hitCount / (float)TOTAL_HIT_NUM;
            Debug.Log("hit cound  : " + hitCount+"  : "+  TOTAL_HIT_NUM + " = " + progress);
            coinProgressView.ProgressTo(progress);

            if (hitCount <= 0)
            {
                GameFailAction();
            }
        }

        private void GameFailAction()
        {
            Debug.Log("game fail oldu ......................");
            isGameEnd = true;

            GameScoreView.GameScoreVM score = RewardService.ins.CreateGameScoreVM();
            score.isWin = false;

            starter.ShowScoreScreen(score);
        }

        IEnumerator InitLevel()
        {
            // The 0.3 second wait delays the level reset until after the caller's frame.
            yield return new WaitForSeconds(0.3f);
            hitCount = TOTAL_HIT_NUM;
            coinProgressView.ProgressTo(1);
            var crsDm = LabirentDm.currentDm;
            data = LabirentDm.currentDm;
            // Each level index adds 5 seconds, so index 3 gets 45 + 15 = 60 seconds.
            timerView.startSecond = TIMER_TIME_OUT + data.currentLevel.index * 5;
            timerView.Restart();
            
            Debug.Log("labirent olstu : " + data.title);
            // Set before ctrl.InitController, which reads stageData for the start point.
            stageData = data.currentLevel;

            Debug.Log(stageData.index + " : ------------------------------------ labirent level " + stageData.iconName);

            var ctrl = character.currController;
            ctrl.Restart();

            sourceSprite = bundleDm.LoadAsset<Sprite>(stageData.stageImg);

            // The sprite is set before InitMazeView builds the maze from the stage data.
            maze.SetSprite(sourceSprite);

            maze.InitMazeView(stageData);

            ctrl.InitController();


            // PixelToWordPoint does not flip y, so the end region's start vector is treated as
            // measured from the image's lower edge.
            finishSignParticle.transform.position = LbrCordinateUtils.PixelToWordPoint(maze.endRegion.GetStartVector3());
            isGameEnd = false;
        }

        public void JoisticMoveHandler(Vector2 delta)
        {
            if (!isGameEnd)
            {
                character.MoveAction(delta);
            }
        }

        public override void DestroyGame()
        {
        }

        public void TickBtnAction()
        {
            sfx.Play("Cevap2", 1f);
            // Ending the round and pausing the timer keep OnTimeOut from failing the round while
            // the answer image is shown.
            isGameEnd = true;
            timerView.Pause();
            sourceSprite = bundleDm.LoadAsset<Sprite>(stageData.answerImg);
            maze.coverImg.sprite = sourceSprite;
        }

        public void RestartBtnAction()
        {
            sfx.Play("Cevap1", 1f);
            Restart();
        }

        public override void PlayNextStage()
        {
            LabirentDm.currentDm.SetNextLevelModel();

            // A level that is not accessible is not restarted; TrayingToPlayInAccessibleLevel
            // handles it.
            if (LabirentDm.currentDm.currentLevel.accessible)
            {
                Restart();
            }
            else
            {
                TrayingToPlayInAccessibleLevel();
            }
        }

        public override void Restart()
        {
            // Wrapping the reset in a delegate lets it either run now or be handed to the ad call.
            Action action = () =>
            {
                Debug.Log("restart _Tetiklendi ______________________________");
                base.Restart();
                StartCoroutine(InitLevel());
            };

            // When NextBool returns true, the reset goes to ShowRewardOrInterstitalAd instead of
            // running immediately.
            if (RandomUtil.NextBool())
            {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(action);
            }
            else
            {
                action();
            }
        }

        public void GameComplateAction()
        {
            float ratio = hitCount / (float)TOTAL_HIT_NUM;
            isGameEnd = true;
            GameScoreView.GameScoreVM score = RewardService.ins.CreateGameScoreVM();
            // Coins use the meter's progressRatio rather than ratio: 0.7 with diff 2 gives 0.7 ×
            // 10 × 2 = 14 coins after rounding.
            float addCoinCount = coinProgressView.progressRatio * TOTAL_HIT_NUM * stageData.diff;
            if (addCoinCount != 0)
            {
                rs.AddSkillCoin((int)Math.Round(addCoinCount));
            }

            score.isWin = true;
            score.showNextStageBtn = true;
            // Score is ratio × diff × 100, so 7 hits left on diff 2 scores 140; stars are floor(3
            // × 0.7) = 2, three only with no hits taken.
            float scoreCount = ratio;
            scoreCount *= stageData.diff;
            scoreCount *= 100;
            score.score = (int)scoreCount;
            score.starCount = (int)Math.Floor(3 * ratio);

            LabirentDm.currentDm.OnCurrentModelCompleted(score.starCount);
            starter.ShowScoreScreen(score);
        }

        /// <summary>
        /// Clearing the statics stops the next scene from reading this destroyed scene's camera,
        /// maze or stage.
        /// </summary>
        void OnDestroy()
        {
            data = null;
            stageData = null;
            bundleDm = null;
            cam = null;
            instance = null;
        }

        #region IgameTimerListener

        public void Tick(float time)
        {

        }

        public void OnTimeOut()
        {
            // The early return keeps a round already ended by a win, fail or tick button from
            // failing a second time.
            timerView.Pause();

            if (isGameEnd) return;
            GameFailAction();

        }


        #endregion


    }

}
