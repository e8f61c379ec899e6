/*
 * Runs the guided coloring game. Once the scene's start observable completes, it waits for the end
 * of a frame, wires up the play section's correct and wrong tap events, the timer and the color
 * selector, loads the saved free-mode flag and restarts. Each restart resets the counters, gives
 * the timer 150 seconds, rebuilds the stage model and loads the level image; a random coin flip
 * decides whether the restart runs directly or is handed to the ad call. Correct taps and hint
 * fills recount the found regions to drive the progress bar, and the last region produces the
 * score and skill coins. A timeout ends the round with a losing score, and gameEnd blocks further
 * taps after either ending.
 */
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GameParticle;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.ColoringBook.ColoringBookUI;
using Assets.Scripts.Games.ColoringBook.CBModel;
using Assets.Scripts.Mdl.Reward;
using System.Collections;
using System.Linq;
using App.EvneMex;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.Belnovio;
using DG.Tweening;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl;
using App.Dm;

namespace Assets.Scripts.Games.ColoringBook {
    public class ColoringBookPlayScene : MultiStageBaseGameScene<ColoringBookDm, ColoringBookDm, ColoringBookStageModel>, IGameTimerListener {
        int totalRegCount = 0;
        int foundCount = 0;
        BundleResDm gameBundle;
        public ColoringBookPlaySection playSection;
        public CLBColorSelectUI colorSelector;
        public FenbetoParticleLayer particleLayer;
        public GameBackwardTimerVertical timerView;
        bool gameEnd = false;

        public bool freeModeOn;
        public Toggle freeModeToggle;

        int wrongClickCount = 0;
        int tickActionCount = 0;

        /// <summary>
        /// Counts restart actions that have actually run. OnWrongClick ignores taps while this is
        /// still 0, so wrong taps before the first round is set up cost nothing.
        /// </summary>
        int restartCount = 0;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter) {
            base.SetSceneDm(sceneDm, starter);

            StartAsObservable().Subscribe(x => { }, () => {
                // The counter is zeroed only here, when the start observable completes, and not on
                // later restarts.
                restartCount = 0;
                StartCoroutine(DelayedGameInit());
            });
        }

        IEnumerator DelayedGameInit() {
            yield return new WaitForEndOfFrame();
            gameBundle = sceneDm.GetBundle("game_coloring_book");
            playSection.onCorrectClick.AddListener(OnCorrectClick);
            playSection.onWrongClick.AddListener(OnWrongClick);
            timerView.RegisterListener(this);
            colorSelector.selectEvent.AddListener(OnColorSelected);

            // The flag is read from the cookie and pushed into the toggle before the listener is
            // added, so setting isOn here does not call OnFreeModeChanged and does not start a
            // second Restart.
            freeModeOn = CookieHelper.appCookie.coloringBookFreeModeOn;
            freeModeToggle.isOn = freeModeOn;
            freeModeToggle.onValueChanged.AddListener(OnFreeModeChanged);
            freeModeToggle.GetComponentInChildren<Text>().text = LangDm.ins.Lcl("serbest_boyama");
            UpdateModeUI();

            Restart();
        }

        void OnFreeModeChanged(bool val) {
            freeModeOn = val;

            // ColoringBookPlaySection reads this cookie value directly on every tap, so writing it
            // here is what switches the tap rules. The local field only drives the timer
            // visibility and scoring.
            CookieHelper.appCookie.coloringBookFreeModeOn = val;
            UpdateModeUI();
            sfx.Play("GizleGoster0");
            Restart();
        }

        void UpdateModeUI() {
            if (freeModeOn) {
                timerView.gameObject.SetActive(false);
            } else {
                timerView.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The reset runs either immediately or as the callback handed to the ad call, chosen at
        /// random. Whether and when the callback runs in the ad branch depends on CalvaRex.
        /// </summary>
        public override void Restart() {
            System.Action doAction = () => {
                base.Restart();
                wrongClickCount = 0;
                tickActionCount = 0;
                timerView.startSecond = 150;
                timerView.Restart();
                coinProgressView.ProgressTo(0f);
                currentLevel.PrepareStageModel();
                PrepareImages();
                restartCount++;
            };

            if (RandomUtil.NextBool()) {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(doAction);
            } else {
                doAction();
            }
        }

        private void OnWrongClick() {
            if (gameEnd) {
                return;
            }
            if (restartCount < 1) {
                return;
            }
            wrongClickCount++;
            // Outside the first round, each wrong tap costs 10 seconds and 10 score points, and it
            // raises the wrong-tap rate that cuts skill coins.
            timerView.SubractSeconds(10f);
            particleLayer.CreateInstanceOnTouchPoint("wrong");
            sfx.Play("DistClickBlocked1");
        }

        private void OnCorrectClick() {
            if (gameEnd) {
                return;
            }

            // In free mode the timer is hidden, so no time is added there.
            if (!freeModeOn) {
                timerView.AddSeconds(10f);
            }
            particleLayer.CreateInstanceOnTouchPoint("CFX_Firework_Trails_Gravity").Play();
            CheckRegionStates();
            sfx.Play("Update0");
        }

        void CheckRegionStates() {
            var foundRegions = GameBaseDm<ColoringBookDm, ColoringBookStageModel>.currentDm.currentLevel.regionList.Where(x => { return x.found; });
            foundCount = foundRegions.Count();
            // With an empty region list this is 0f/0f, which gives NaN, and 0 >= 0 ends the round
            // on the first check.
            float rate = (float)foundCount / (float)totalRegCount;
            coinProgressView.ProgressTo(rate);

            if (foundCount >= totalRegCount) {
                // Example: 12 regions, 3 wrong taps and 2 hint fills give -30 + (12 - 2) * 50 =
                // 470. The result is floored at 0.
                int myRes = -1 * wrongClickCount * 10 + (totalRegCount - tickActionCount) * 50;
                if (myRes < 0) {
                    myRes = 0;
                }
                // The wrong-tap rate is capped at 0.7, so a finished round with a positive score
                // earns at least 3 coins. For example, 5 wrong taps over 10 regions gives a rate
                // of 0.5 and 5 coins, while 9 wrong taps is capped and gives 3.
                float wwr = (float)wrongClickCount / (float)totalRegCount;
                if (wwr > 0.7f) {
                    wwr = 0.7f;
                }
                int addSkillCoinCount = (int)((1 - wwr) * 10);
                if (myRes == 0) {
                    addSkillCoinCount = 0;
                }
                // Integer division: 5 coins become 1 and a score of 470 becomes 156. This can drop
                // the score to 0 after the coin check above has already passed.
                if (freeModeOn) {
                    addSkillCoinCount /= 3;
                    myRes /= 3;
                }
                rs.AddSkillCoin(addSkillCoinCount);
                GameScoreVM vm = RewardService.ins.CreateGameScoreVM();
                // Any positive score counts as a 3-star win, and 0 counts as a loss.
                if (myRes == 0) {
                    vm.isWin = false;
                    vm.starCount = 0;
                } else {
                    vm.isWin = true;
                    vm.starCount = 3;
                }
                vm.score = myRes;
                vm.showNextStageBtn = true;
                StartCoroutine(GameCompleteAction(vm));
            }
        }

        IEnumerator GameCompleteAction(GameScoreVM vm) {
            // The flag is set before the one-second wait, so taps and a late OnTimeOut during the
            // delay are ignored.
            gameEnd = true;
            timerView.Pause();
            yield return new WaitForSeconds(1f);
            starter.ShowScoreScreen(vm);
        }


        void GameFailAction() {
            gameEnd = true;
            timerView.Pause();
            GameScoreVM vm = RewardService.ins.CreateGameScoreVM();
            // Same score formula as a completed round, but always reported as a loss with no
            // coins.
            int myRes = -1 * wrongClickCount * 10 + (totalRegCount - tickActionCount) * 50;
            if (myRes < 0) {
                myRes = 0;
            }
            vm.score = myRes;
            vm.isWin = false;
            vm.starCount = 0;
            starter.ShowScoreScreen(vm);
        }

        void OnColorSelected(Color clr) {
            gameDm.currColor = clr;
        }

        void PrepareImages() {
            // Clearing gameEnd here is what lets taps count again after a finished or failed
            // round.
            gameEnd = false;
            var sprite = gameBundle.LoadAsset<Sprite>(currentLevel.imgName);
            playSection.SetContent(sprite, currentLevel);
            colorSelector.UpdateButtons(0);
            totalRegCount = currentLevel.regionList.Count;
            this.foundCount = 0;
        }

        /// <summary>
        /// The hint fills one random unfound region. Each successful hint costs 50 points, because
        /// tickActionCount is subtracted from the region count in the score. The sound plays even
        /// when nothing is left to fill.
        /// </summary>
        public void TickClickAction() {
            sfx.Play("tone_035_25450");
            if (playSection.RandomFillOne()) {
                tickActionCount++;
                CheckRegionStates();
            }
        }

        /// <summary>
        /// Required by IGameTimerListener; per-tick work is not needed here.
        /// </summary>
        public void Tick(float time) {
            
        }

        /// <summary>
        /// The timer calls this when it runs out.
        /// </summary>
        public void OnTimeOut() {
            if (!gameEnd) {
                GameFailAction();
            }
        }
    }
}
