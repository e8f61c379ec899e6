/*
 * Runs one HamHam round as a Unity scene. After the base scene is set up and the start observable
 * completes, a one-second coroutine parses the level XML into the game model, starts sound, input
 * and UI, and shows the level-select window. Choosing a level or pressing next calls Restart,
 * which resets the level model, hero, input and fish generator and listens for sub-stage changes.
 * Fish views report eating, predator hits and extra lives back through the static ins reference. A
 * live count of zero ends the round as a loss, while OnStageCompleted shows a winning score screen
 * and awards coins.
 */
using App.Dm;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GmTextNotifier;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.Common.LevelSelectWindow;
using Assets.Scripts.Games.EggCatching;
using Assets.Scripts.Games.HamHam.gameModel;
using Assets.Scripts.Games.HamHam.Helpers;
using Assets.Scripts.Games.HamHam.hamHamUI;
using Assets.Scripts.Games.HamHam.hero;
using Assets.Scripts.Games.HamHam.playObjects;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Reward;
using System.Collections;
using UniRx;
using UnityEngine;
using RS = Assets.Scripts.Mdl.Reward.RewardService;

namespace Assets.Scripts.Games.HamHam
{
    public class HamHamPlayScene : AbstractGameScene, LswListenerComp
    {
        /// <summary>
        /// Static handle that fish and sea-star views use to reach the scene. It is set in
        /// SetSceneDm and cleared in RaiseOnCompletedOnDestroy, so it is null before setup and
        /// after teardown.
        /// </summary>
        public static HamHamPlayScene ins;

        public HamHamFishGenerator fishGenerator;

        public HamHamHeroView hero;

        public int heroState => hero.currentStateIndex;

        public Assets.Scripts.Common.CommonComps.PrefabProvider.BasePrefabProvider prefabProvider;

        /// <summary>
        /// Gates fish movement, because HamHamFishView.Update returns early while this is false.
        /// Restart sets it true, and a win or loss sets it false.
        /// </summary>
        public bool isPlaying;

        public Camera cam;

        public EggCatchingSfx hhSfx;

        public HamHamMouseFollower inputFollower;

        public HamHamDm gameDm;

        public HamHamUIView uiView;

        public TextAsset levelXmlAsset;

        public LevelSelectWinMed levelWinMed;

        /// <summary>
        /// Counts restarts that actually ran since SetSceneDm. Once it is above zero, Restart runs
        /// its body only through the ad call instead of at once.
        /// </summary>
        int restartCounter = 0;

        public GmTextNotifierManager notfiyManager;

        public override void SetSceneDm(global::App.EvneMex.SceneResDm sceneDm, ValnoVo starter)
        {
            // Reset before the base setup so the first Restart in this scene skips the ad.
            restartCounter = 0;
            base.SetSceneDm(sceneDm, starter);
            ins = this;
            Debug.LogWarning("ham ham 0");
            // The onNext handler is empty, so only completion of the start observable starts the
            // delayed setup coroutine.
            StartAsObservable().Subscribe(x => { },()=> 
            {
                StartCoroutine(DelayedGameStart());
            });
        }

        IEnumerator DelayedGameStart()
        {
            // One-second pause before the model is built. Play itself waits until a level is
            // picked from the window shown at the end.
            yield return new WaitForSeconds(1);
            var modelParser = new HamHamXmlParser();
            gameDm = modelParser.CreateDm(this.levelXmlAsset);

            hhSfx.InitSfx(this.sfx);
            // The bubble clip source is always created, but it is looped and played only when the
            // cookie setting has game sounds on.
            var oceanBubble =hhSfx.CreateSingelClipSource("ocean_deep_bubbles_fernandovn");
            if (CookieHelper.appCookie.gameSfxOn)
            {
                oceanBubble.loop = true;
                oceanBubble.Play();
            }
            inputFollower.InitFollower();

            uiView.InitUIView();

            // Passes this scene as the listener, so the window's choice comes back through
            // OnLevelSelect.
            this.levelWinMed.ShowWindow(this, sceneDm, this.gameDm);
        }

        void OnSubStageChanged(int index)
        {
            // Sub-stage 0 is skipped because Restart already puts the hero in state 0; the sound
            // and generator update apply only to later sub-stages.
            if (index == 0) return;

            this.hero.SetState(index);
            this.uiView.OnSubStageChanged(index);
            hhSfx.Play("fish_bounce_1");
            fishGenerator.UpdateHeroState(index);
        }

        public void GainLive()
        {
            hhSfx.Play("catching_star");
            this.gameDm.currentLevel.AddLive();
        }

        public void OnHitPredator(HamHamFishView fishComp)
        {
            hhSfx.Play("fish_boing_life_lost");
            this.gameDm.currentLevel.SubractLive();
            // The loss is checked right after subtracting, so the hit that brings the count to
            // exactly zero ends the round.
            if (this.gameDm.currentLevel.liveCount.Value == 0)
            {
                GameLoseAction();
            }
        }

        void GameLoseAction()
        {
            Debug.Log("... game lost action ... ");
            isPlaying = false;
            // Score screen for a loss shows no next-stage button and the level's accumulated total
            // score.
            var scoreVM = RS.ins.CreateGameScoreVM();
            scoreVM.showNextStageBtn = false;
            scoreVM.score = gameDm.currentLevel.totalScore.Value;
            scoreVM.isWin = false;
            starter.ShowScoreScreen(scoreVM);
            // The caught-fish indicator is attached to the starter's score panel after the screen
            // is shown, using the current level's data.
            this.uiView.CreateCatchedFishUI().ShowIndicator(starter.scorePanel, this.gameDm.currentLevel);
            return;
        }

        public override void PlayNextStage()
        {
            // The body runs in an immediately invoked action, so it executes synchronously. It
            // advances the model and restarts only if the new level is accessible; otherwise it
            // takes the inaccessible-level path.
            new System.Action(() =>
            {
                base.PlayNextStage();
                this.gameDm.SetNextLevelModel();
                if (this.gameDm.currentLevel.accessible)
                {
                    this.Restart();
                }
                else
                {
                    TrayingToPlayInAccessibleLevel();
                }

            })();

        }
        protected override void OnIAPDialogCancelClick()
        {
            // After the purchase dialog is cancelled, the level window reopens so the player can
            // pick again.
            base.OnIAPDialogCancelClick();
            this.levelWinMed.ShowWindow(this, this.sceneDm, this.gameDm);
        }

        public void OnStageCompleted()
        {
            isPlaying = false;
            var scoreVM = RS.ins.CreateGameScoreVM();
            // A win always records three stars.
            scoreVM.starCount = 3;

            // The next-stage button appears only when the current index is not the last in
            // stageList. For example, with 10 stages, index 8 shows it and index 9 does not.
            if (this.gameDm.currentLevel.index < this.gameDm.stageList.Count - 1)
            {
                scoreVM.showNextStageBtn = true;
            }
            else
            {
                scoreVM.showNextStageBtn = false;
            }

            // Coins grow with the level index: index 0 gives 3, index 4 gives (int)3.0 + 3 = 6,
            // and index 5 gives (int)3.75 + 3 = 6.
            var gainCoinCount = (int)((this.gameDm.currentLevel.index) * .75f) + 3;
            this.rs.AddSkillCoin(gainCoinCount);

            scoreVM.score = gameDm.currentLevel.totalScore.Value;
            scoreVM.isWin = true;
            starter.ShowScoreScreen(scoreVM);
            // The model is told about the completion, with the star count, after the score screen
            // is shown.
            this.gameDm.OnCurrentModelCompleted(scoreVM.starCount);
            hhSfx.Play("end_level_game");
            this.uiView.CreateCatchedFishUI().ShowIndicator(starter.scorePanel, this.gameDm.currentLevel);
        }

        public override void Restart()
        {
           // All reset work sits in one action so it can run either immediately or as the callback
           // passed to the ad call.
           System.Action act =  ()=>
            {
                base.Restart();
                this.gameDm.currentLevel.Reset();
                // Subscribes after Reset so the handler sees the reset level's sub-stage values.
                gameDm.currentLevel.subStageIndex.Subscribe(OnSubStageChanged);
                this.hero.SetState(0);
                this.isPlaying = true;
                this.uiView.ResetView();
                this.inputFollower.Restart();
                this.fishGenerator.Restart();

                // Incremented inside the action, so the counter rises only once the reset has
                // actually run.
                this.restartCounter++;
                // The stage text replaces _NO_ with the 1-based index, so level index 0 reads as
                // stage 1. It appears under the localized game title in a popup with a duration
                // argument of 3.
                var s1 = LangDm.ins.Lcl("game_stage", "_NO_", (this.gameDm.currentLevel.index + 1).ToString());
                var msg = LangDm.ins.Lcl("HamHam", null) + "\n" + s1;
                this.notfiyManager.AddPopupText(msg, 3);
            };

            // The first restart after scene setup runs immediately. Later restarts go through the
            // reward-or-interstitial ad call, which receives the action to run.
            if (this.restartCounter > 0)
            {
                CalvaRex.Instance.ShowRewardOrInterstitalAd(act);
            }
            else
            {
                act();
            }

        }


        protected override void RaiseOnCompletedOnDestroy()
        {
            base.RaiseOnCompletedOnDestroy();
            // Clears the static handle so views can no longer reach this destroyed scene.
            ins = null;
        }

        public void OnEatFish(HamHamFishView fishComp)
        {
            // The fish leaves the generator first; the level model then scores the caught view.
            fishGenerator.RemoveFish(fishComp);
            hhSfx.Play("fish_bite", 0.6f);
            this.gameDm.currentLevel.OnFishCatch(fishComp);
        }

        public void OnLevelSelect(LevelItemModel levelModel)
        {
            // Level-window callback: sets the chosen level as current, then starts it.
            this.gameDm.SetCurrLevel(levelModel);
            this.Restart();
        }
    }
}
