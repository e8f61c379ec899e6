/*
 * Runs one round of spot-the-difference: two FBImageView panels show the same stage, part views
 * report taps back here, and a countdown timer limits the round. SetSceneDm sets the static ins,
 * registers for timer events and calls Restart, which prepares six random parts and rebuilds both
 * panels. Correct taps add time, coins and progress, while the tick button and misses cost time.
 * The round ends in GameCompletedAction once every current part is found, or in ShowTimeoutPanel
 * when time runs out, and gameEnd blocks further input after either.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Common.CommonUI;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Common.Utils.Display;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.FarkBulmaca.FBModel;
using Assets.Scripts.Games.FarkBulmaca.PlayObjects;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Reward;
using Common.Extensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.FarkBulmaca
{
    public class FarkBulPlayScene :
        MultiStageBaseGameScene<FarkBulDm, FarkBulDm, FarkBulStageDm>, IGameTimerListener
    {
        [SerializeField] public FBImageView leftImg, rightImg;
        private global::App.EvneMex.BundleResDm gameBundle;
        public FBCircleSignView circleSignPrefab;
        public ParticleSystem foundParticlePrefab;
        public ParticleSystem notFoundParticlePrefab;
        [SerializeField] public GameBackwardTimerVertical timerView;
        [SerializeField] public Camera cam;
        /// <summary>
        /// Static entry point used by FBImageView and FarkBulPartImgView to reach the scene; it is
        /// set in SetSceneDm and cleared in RaiseOnCompletedOnDestroy.
        /// </summary>
        public static FarkBulPlayScene ins;
        public bool gameEnd;
        /// <summary>
        /// Counts completed set-ups; only restartFn increments it, and Restart uses it to decide
        /// when an ad call comes before the set-up.
        /// </summary>
        private int restartCount = 0;

        public override void SetSceneDm(global::App.EvneMex.SceneResDm sceneDm, ValnoVo starter)
        {
            base.SetSceneDm(sceneDm, starter);
            restartCount = 0;
            gameBundle = global::App.EvneMex.Helpers.BundleUtils.GetBundleByName("game_farkbul");
            ins = this;
            timerView.RegisterListener(this);
            Restart();
        }



        public override void Restart()
        {
            // The whole rebuild lives in this local function so that it can either run at once or
            // be handed to the ad calls as their callback.
            void restartFn()
            {
                base.Restart();
                var stageDm = currentLevel;
                // Both panels are built from currentParts, so PrepareParts has to run before
                // SetModel.
                stageDm.PrepareParts(6);
                gameEnd = false;

                var emptyImg = gameBundle.LoadAsset<Sprite>(stageDm.emptyImgName);
                var filledImg = gameBundle.LoadAsset<Sprite>(stageDm.filledImgName);


                // Both panels receive the same stage, and each one draws only the parts whose
                // showInIndex matches its orderIndex.
                leftImg.SetModel(stageDm, emptyImg, filledImg);
                rightImg.SetModel(stageDm, emptyImg, filledImg);
                timerView.Restart();
                restartCount++;
                return;
            }
            // The first set-up always runs directly. After that, an ad call comes first whenever
            // the count is a nonzero multiple of 3. Trace: SetSceneDm's call sees 0 and raises it
            // to 1, the next two restarts raise it to 3, and the fourth restart goes through an
            // ad.
            if (restartCount % 3 == 0 && restartCount != 0)
            {
                // The rewarded ad is used only when three NextBool calls all return true;
                // otherwise ShowRewardOrInterstitalAd is used. In both cases restartFn is passed
                // as the callback rather than run here.
                if (RandomUtil.NextBool() && RandomUtil.NextBool() && RandomUtil.NextBool())
                {
                    CalvaRex.Instance.ShowRewardedAd(restartFn);

                } else
                {
                    CalvaRex.Instance.ShowRewardOrInterstitalAd(restartFn);
                }
            } else
            {
                restartFn();
            }
        }

        public override void PlayNextStage()
        {
            base.PlayNextStage();
        }

        /// <summary>
        /// Reveals one random unfound part at a cost of 10 seconds; unlike a tap, it gives no coin
        /// and does not move the progress bar.
        /// </summary>
        public void TickBtnAction()
        {
            if (gameEnd)
                return;

            var remainParts = currentLevel.currentParts.Where(x => !x.found).ToList();

            if (remainParts == null || remainParts.Count == 0)
                return;

            var randomPart = remainParts.PickRandom();
            randomPart.found = true;

            // The left panel's view is passed to both panels. This works because PartFoundAction
            // reads only its size and local position, and both panels build these from the same
            // model coordinates. SingleOrDefault returns null when no view matches and throws when
            // more than one does.
            FarkBulPartImgView currentPartImgView =
                leftImg.partViewList.SingleOrDefault(x => x.model == randomPart);


            leftImg.PartFoundAction(currentPartImgView, circleSignPrefab);
            rightImg.PartFoundAction(currentPartImgView, circleSignPrefab);

            sfx.Play("Xylo_13", 1f);
            timerView.SubractSeconds(10);

            var doneCount = currentLevel.currentParts.Where(x => x.found).Count();
            var totalCount = currentLevel.currentParts.Count;

            // Completion through this button also requires time left on the timer.
            if (doneCount / (float)totalCount == 1 && timerView.totalSecond > 0)
                StartCoroutine(GameCompletedAction());
        }

        public void OnWrongClick()
        {
            // Taps that arrive while an ad is showing are ignored.
            if(CalvaRex.Instance.isShowing)
                return;

            var mPos = InputUtils.InputPosition();
            var worldPoint = cam.ScreenToWorldPoint(mPos);
            var particle = Object.Instantiate<ParticleSystem>(notFoundParticlePrefab, transform, false);
            particle.gameObject.SetActive(value: true);
            worldPoint.z = 100;
            particle.transform.position = worldPoint;
            particle.transform.localScale = Vector3.one;
            sfx.Play("Yanlis3", 1f);
            timerView.SubractSeconds(5);
        }


        public void NewGameBtnAction()
        {
            Restart();
        }

        /// <summary>
        /// FarkBulPartImgView sets model.found before calling this, so the found count below
        /// already includes this part. For example, the third of six parts gives a progress of 0.5,
        /// and the sixth gives exactly 1 and completes the round.
        /// </summary>
        public void OnPartClick(FarkBulPartImgView partView)
        {
            if (!gameEnd)
            {
                leftImg.PartFoundAction(partView, circleSignPrefab);
                rightImg.PartFoundAction(partView, circleSignPrefab);

                sfx.Play("levelCompleted", 1f);
                timerView.AddSeconds(10);
                rs.AddSkillCoin(1);
                var worldPoint = cam.ScreenToWorldPoint(InputUtils.InputPosition());
                var particle = Object.Instantiate<ParticleSystem>(foundParticlePrefab, transform, false);
                particle.gameObject.SetActive(value: true);
                worldPoint.z = 100;
                particle.transform.position = worldPoint;
                particle.transform.localScale = Vector3.one;


                var totalPartCount = currentLevel.currentParts.Count;
                var completePartCount = currentLevel.currentParts.Where(x => x.found).Count();
                var progressValue = completePartCount / (float)totalPartCount;
                coinProgressView.ProgressTo(progressValue);
                coinProgressView.AnimateGainParticle();
                if (progressValue == 1)
                    StartCoroutine(GameCompletedAction());
            }
        }

        private void SignPartViews(FarkBulPartImgView partView)
        {


        }

        IEnumerator GameCompletedAction()
        {
            // gameEnd is set before the delay, so taps, the tick button and OnTimeOut do nothing
            // while the score screen is pending.
            gameEnd = true;
            timerView.Pause();
            yield return new WaitForSeconds(1f);

            var vm = RewardService.ins.CreateGameScoreVM();
            vm.starCount = 3;
            vm.showNextStageBtn = true;
            int totalPartCount = currentLevel.currentParts.Count;
            // Example: a bufferSecond of 40 with six parts gives round(24) * 6 + 6 * 25 = 294.
            vm.score = Mathf.Round(timerView.bufferSecond * 0.6f) * totalPartCount + (totalPartCount * 25);
            vm.isWin = true;
            starter.ShowScoreScreen(vm);
            // Only the winning path reports completion to gameDm; ShowTimeoutPanel does not.
            gameDm.OnCurrentModelCompleted(vm.starCount);
        }

        private void WrongClickAction(Vector2 wordPoint)
        {
            sfx.Play("Yanlis3", 1f);
            var particle = Object.Instantiate<ParticleSystem>(notFoundParticlePrefab, transform, false);
            particle.gameObject.SetActive(value: true);
            particle.transform.position = wordPoint;
            timerView.SubractSeconds(10);
        }


        public void OnTimeOut()
        {
            // The guard stops a timeout from replacing a round that GameCompletedAction has
            // already ended.
            if (gameEnd)
                return;
            gameEnd = true;
            timerView.Pause();
            StartCoroutine(ShowTimeoutPanel());
        }

        private IEnumerator ShowTimeoutPanel()
        {
            yield return new WaitForSeconds(1.5f);
            var vm = RewardService.ins.CreateGameScoreVM();
            var totalPartCount = currentLevel.currentParts.Count;
            var remainPartCount = currentLevel.currentParts.Where(x => !x.found).Count();
            var completedPartCount = totalPartCount - remainPartCount;
            var progressValue = completedPartCount / (float)totalPartCount;
            // Found parts are scaled to 0 to 3 stars and rounded up: 1 of 6 gives 0.5 and one
            // star, 4 of 6 gives two, and none found gives zero.
            progressValue = 3 * progressValue;
            vm.starCount = Mathf.CeilToInt(progressValue);
            // Same shape as the winning score, but with half the time factor and 25 points only
            // for each found part.
            vm.score = Mathf.Round(timerView.bufferSecond * 0.3f) * totalPartCount + (completedPartCount * 25);
            vm.isWin = false;

            starter.ShowScoreScreen(vm);
        }

        public void Tick(float time)
        {

        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            base.RaiseOnCompletedOnDestroy();
            // Clearing the static means it no longer points at this scene once the scene is
            // destroyed.
            ins = null;
            gameBundle = null;
            cam = null;
        }
    }
}
