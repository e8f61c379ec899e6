/*
 * Runs one stage of the game: it wires the drawer's events, restarts stages with a 150-second
 * countdown, and turns the outcome into a score screen. Correct hits add a second and move the
 * coin progress; wrong hits cost 10 seconds and hints cost 15. Completing the picture or running
 * out of time sets gameEnd, which the drawer also reads to stop input.
 */
using System.Linq;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GameParticle;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.NoktaBirlestirme.NBModel;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.Reward;
using App.EvneMex;
using Assets.Scripts.Common;
using Assets.Scripts.Common.Belnovio;
using Common.Core;
using UnityEngine;

namespace Assets.Scripts.Games.NoktaBirlestirme
{
    public class NoktaBirlestirmePlayScene : MultiStageBaseGameScene<NoktaBirlestirmeDm, NoktaBirlestirmeDm,
        NoktaBirlestirmeStageDm>, IGameTimerListener

    {
        public FenbetoParticleLayer particleLayer;
        public Assets.Scripts.Games.Common.GameComps.GameTimers.GameBackwardTimerVertical timerView;
        /// <summary>
        /// Stop flag shared with the drawer, which also sets it when the last pin is hit.
        /// </summary>
        public bool gameEnd;
        private BundleResDm gameBundle;

        public NoktaBirlestirmeDrawer drawer;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            base.SetSceneDm(sceneDm, starter);
            gameBundle = sceneDm.GetBundleByTag("game");
            timerView.RegisterListener(this);
            // Falls back to the first stage when no level was chosen; First throws on an empty
            // stage list.
            if (!gameDm.currentLevel)
            {
                gameDm.currentLevel = gameDm.stageList.First();
            }

            drawer.onCorrectClick.AddListener(OnCorrectClick);
            drawer.onWrongClick.AddListener(OnWrongClick);
            // Set before Restart, because the drawer's Update and hit logic read gameRef.
            drawer.gameRef = this;
            drawer.onCompleted.AddListener(OnGameCompleted);
            Restart();
            Canvas.ForceUpdateCanvases();
        }

        void OnGameCompleted()
        {
            gameEnd = true;
            // Coins grow with the time left: a progressRatio of 0.5 gives (int)2.5 + 1 = 3.
            RewardService.ins.AddSkillCoin((int)(this.timerView.progressRatio * 5) + 1);
            GameScoreVM gameScoreVm = RewardService.ins.CreateGameScoreVM();
            gameScoreVm.showNextStageBtn = true;
            gameScoreVm.isWin = true;
            // Counts every stage point, pins or not, times 5, plus the time ratio times 100: 20
            // points at ratio 0.5 score 150.
            gameScoreVm.score = Mathf.Floor(currentLevel.points.Count * 5 + this.timerView.progressRatio * 100);
             this.timerView.Pause();
                gameScoreVm.starCount = 3;

                this.starter.ShowScoreScreen(gameScoreVm);
                GameBaseDm<NoktaBirlestirmeDm, NoktaBirlestirmeStageDm>.currentDm.OnCurrentModelCompleted(gameScoreVm
                    .starCount);
        }

        /// <summary>
        /// Wraps the reset in restartAction so it runs either directly or as the callback of
        /// ShowRewardOrInterstitalAd, chosen at random. Found flags are cleared before SetContent
        /// builds the views, and gameEnd is cleared so the new stage accepts input.
        /// </summary>
        public override void Restart()
        {
            void restartAction()
            {
                base.Restart();
                coinProgressView.ResetView();
                gameEnd = false;
                timerView.startSecond = 150;
                timerView.Restart();
                currentLevel.PrepareStageModel();
                var emptyImg = gameBundle.LoadAsset<Sprite>(currentLevel.emptyImg);
                var fillImg = gameBundle.LoadAsset<Sprite>(currentLevel.fillImg);
                drawer.SetContent(emptyImg, fillImg, currentLevel);
               particleLayer.DestroyAll();
            } 
            if (RandomUtil.NextBool())
            {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(restartAction);
            }else restartAction();
        }

        void OnWrongClick()
        {
            if(gameEnd)return;
            timerView.SubractSeconds(10);
            particleLayer.CreateInstanceOnTouchPoint("wrong");
            sfx.Play("DistClickBlocked1");
        }

        void OnCorrectClick()
        {
            if(gameEnd)return;
            timerView.AddSeconds(1);
            // Read after the drawer has marked the dot found, so the bar already includes the new
            // dot.
            var progressRatio = currentLevel.GetCompletedRatio();
            coinProgressView.ProgressTo(progressRatio);
        }

        public void HintAction()
        {
            if (!gameEnd)
            {
                sfx.Play("tone_035_25450");
                drawer.HintAction();
                timerView.SubractSeconds(15);    
            }
            
        }

        public override void PlayNextStage()
        {
            base.PlayNextStage();
        }

        /// <summary>
        /// When the time runs out, the stage ends as a loss with zero stars and no coins.
        /// </summary>
        public void OnTimeOut()
        {
            gameEnd = true;
             GameScoreVM gameScoreVm = RewardService.ins.CreateGameScoreVM();
             gameScoreVm.isWin = false;
             gameScoreVm.starCount = 0;
             this.starter.ShowScoreScreen(gameScoreVm);
        }

        /// <summary>
        /// Timer callback required by IGameTimerListener; nothing happens per tick.
        /// </summary>
        public void Tick(float time)
        {
            
        }
    }
}
