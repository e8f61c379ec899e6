/*
 * Runs a 30-second egg catching round. SetSceneDm wires the countdown timer and sounds, publishes
 * the static instance and calls Restart. Restart plays a 3-2-1-start popup sequence, and when the
 * popups finish it restarts the timer, the score display and the egg generator. Caught score eggs
 * call ScoreGainAction, which shows floating text and adds to the score buffer. On timeout the
 * generator is stopped, and the buffer score becomes skill coins and 0–3 stars for the score
 * screen.
 */
using System;
using Assets.Scripts.Common.CommonComps.PrefabProvider;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GmTextNotifier;
using Assets.Scripts.Games.Common.GameComps.ScoreIndicator;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.EggCatching.PlayObjects;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Reward;
using UnityEngine;
using UnityEngine.UI;
using App.EvneMex;
using App.Dm;

namespace Assets.Scripts.Games.EggCatching
{
    public class EggCatchingPlayScene : AbstractGameScene, IGameTimerListener
    {
        public BasePrefabProvider prefabProvider;
        public EggCatchingEggGenerator eggGenerator;
        public ECBasketComp basketComp;
        public Camera cam;
        public EggCatchingSfx egg_sfx;
        public GameBackwardTimerVertical timerView;
        public EggCatchingUIHolder uiHolder;
        public bool gameEnd;
        /// <summary>
        /// Eggs and the basket reach the scene through this static; it is cleared when the scene
        /// completes on destroy.
        /// </summary>
        public static EggCatchingPlayScene instance;
        /// <summary>
        /// Counts finished countdowns; from the second Restart on, the start sequence goes through
        /// the ad call.
        /// </summary>
        int restartCount = 0;
        public GmTextNotifierManager notyfManager;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            base.SetSceneDm(sceneDm, starter);
            instance = this;

            timerView.startSecond = 30;
            timerView.RegisterListener(this);
            egg_sfx.InitSfx(this.sfx);
            this.uiHolder.SetScoreVal("0");
            this.Restart();
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            base.RaiseOnCompletedOnDestroy();
            instance = null;
        }

        public override void Restart()
        {
            base.Restart();

            // The buffer is reset before the countdown, so the round's score starts from zero.
            this.rs.ResetBufferEntity();
            Action gameStartAction = () =>
            {
                egg_sfx.Play("beepLow");
                notyfManager.AddPopupText("3");
                // Each popup's onStart plays its beep when that popup begins; the beep for "3" is
                // played directly instead.
                notyfManager.AddPopupText("2").onStart = () =>
                {
                    egg_sfx.Play("beepLow");
                };
                notyfManager.AddPopupText("1").onStart = () =>
                {
                    egg_sfx.Play("beepLow");
                };
                notyfManager.AddPopupText(LangDm.TLcl("start", "BAŞLA").ToUpperInvariant(), 1.2f).onStart
                = () =>
                {
                    egg_sfx.Play("beepHigh");
                };
                // Play resumes only after the whole popup queue completes, so the timer and eggs
                // wait out the countdown.
                this.notyfManager.onQueueCompleted = () =>
                {
                    this.timerView.Restart();
                    this.gameEnd = false;
                    this.uiHolder.SetScoreVal("0");
                    eggGenerator.Restart();
                    // This is incremented only after a countdown completes, which is what sends
                    // the next Restart down the ad path.
                    restartCount++;
                };

            };
            if (this.restartCount > 0)
            {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(gameStartAction);
                return;
            }
            gameStartAction();
        }

        public void ScoreGainAction(int scoreGainVal)
        {
            // The floating score text is spawned 0.2 units above the basket.
            var textObjGo = prefabProvider.Create<ScoreGain2DTextView>("ScoreGainText", transform);
            textObjGo.gameObject.SetActive(true);
            var p = this.basketComp.transform.position;
            p.y += 0.2f;
            textObjGo.transform.position = p;
            textObjGo.SetScore(scoreGainVal);
            rs.AddScore(scoreGainVal);
            // The label shows the running buffer total, not just this gain.
            string score = rs.buffer.score.ToString();
            uiHolder.SetScoreVal(score);

        }

        public void Tick(float time)
        {
        }

        public void OnTimeOut()
        {
            this.gameEnd = true;
            this.eggGenerator.OnTimeOut();
            this.timerView.Pause();

            // One skill coin per full 250 points and one star per full 500, capped at 3; any star
            // counts as a win. For example, 1130 points gives 4 coins and 2 stars, while 480
            // points gives 1 coin, 0 stars and a loss.
            int coinVal = (int)(this.rs.buffer.score / 250);
            this.rs.AddSkillCoin(coinVal);
            var gameScoreVm = RewardService.ins.CreateGameScoreVM();
            gameScoreVm.showNextStageBtn = false;
            int starCount = (int)(this.rs.buffer.score / 500);
            starCount = Mathf.Clamp(starCount, 0, 3);
            gameScoreVm.isWin = starCount > 0;
            gameScoreVm.starCount = starCount;
            this.starter.ShowScoreScreen(gameScoreVm);
        }

        public override void DestroyGame()
        {
            base.DestroyGame();
            // gameEnd makes eggs that land after this have no effect.
            gameEnd = true;
            Destroy(gameObject);
        }
    }
}
