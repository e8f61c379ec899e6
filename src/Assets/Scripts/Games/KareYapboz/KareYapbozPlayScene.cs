/*
 * Hosts the sliding puzzle. Once the scene has started, it links the board to itself and calls
 * Restart, which sets initialScore, resets the timer and builds a board from the level's icon in
 * the game_kare_yapboz bundle. Half the time that rebuild is passed to ShowRewardOrInterstitalAd
 * as a callback; otherwise it runs at once. Update counts time only while the board is playing,
 * and the board calls GameCompletedAction when the puzzle is solved.
 */
using App.EvneMex;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.Reward;
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Assets.Scripts.Games.KareYapboz {
    public class KareYapbozPlayScene 
        : MultiStageBaseGameScene<KareYapbozDm, KareYapbozDm, KareYapbozStageDm>, IGameTimerListener {
        public KareYapbozBoardView boardView;
        public float passedTime = 0;

        public int initialScore;
        int restartCount = 0;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter) {
            base.SetSceneDm(sceneDm, starter);

            restartCount = 0;

            Debug.Log("hi there whats app................................");

            // ObservableStartAction is the completion handler of the Start observable, so setup
            // waits until the component's Start has run.
            this.StartAsObservable().Subscribe(x => { }, ObservableStartAction);
        }
        protected void ObservableStartAction() {
            this.boardView.playScene = this;
            this.Restart();
            Debug.Log("start oldu");
        }
        public override void Restart() {
            System.Action action = () => {
                base.Restart();
                string iconName = currentLevel.iconName;

                var icon = sceneDm.GetBundle("game_kare_yapboz").LoadAsset<Sprite>(iconName);
                // Difficulty 2 gives 400; shuffle steps and player moves each take 5 from it.
                initialScore = currentLevel.difficulty * currentLevel.difficulty * 100;
                passedTime = 0;
                boardView.GenerateBlocks(icon, currentLevel);
                restartCount++;
            };

            if (RandomUtil.NextBool()) {
                CalvaRex.Instance.ShowRewardOrInterstitalAd(action);
            }
            else {
                action();
            }
        }

        public void RestartAction() {
            sfx.Play("harp4", 1f);
            this.Restart();
        }

        public override void PlayNextStage() {
            base.PlayNextStage();
        }

        public void GameCompletedAction() {


            rs.AddSkillCoin(currentLevel.difficulty * 6);

            GameScoreVM endData = RewardService.ins.CreateGameScoreVM();

            endData.isWin = true;
            endData.showNextStageBtn = true;

            // A negative initialScore is raised to 0, so the time term below cannot lower the
            // score.
            if (initialScore < 0) {
                initialScore = 0;
            }

            // Example: index 4, initialScore 300 and 8 seconds played give 10*9 + 300*(int)(20/8)
            // = 90 + 600 = 690. After more than 20 seconds, the time factor truncates to 0.
            endData.score = 10 * (currentLevel.index + 5) + initialScore * (int)(20f / passedTime);
            // The star count is always three.
            endData.starCount = (int)Math.Floor(3d);

            gameDm.OnCurrentModelCompleted(endData.starCount);
            starter.ShowScoreScreen(endData);
        }

        public void OnTimeOut() {

        }

        public void Tick(float time) {

        }

        private void Update() {
            if (boardView.isPlaying) {
                passedTime += Time.deltaTime;
            }
        }
    }
}
