/*
 * Runs one cave-running round. SetSceneDm builds the score, coin and stage models, restarts the
 * parallax and starts a coroutine that shows two localized start prompts, initializes the
 * character and then calls BeginRun. While isPlaying is set and the character runs or jumps,
 * Update ticks the stage model and adds 10 points per second. OnHitGround ends the round only once
 * and calls Restart 2.1 s later; about half the time Restart goes through an ad call before it
 * resets everything and schedules BeginRun again. DestroyGame cancels both pending timers and
 * lowers the frame rate.
 */
using Assets.Scripts.Common.CommonComps.PrefabProvider;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.CaveRun.caveRunUI;
using Assets.Scripts.Games.CaveRun.character;
using Assets.Scripts.Games.CaveRun.gameModel;
using Assets.Scripts.Games.CaveRun.gameWord;
using Assets.Scripts.Games.CaveRun.helpers;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GmTextNotifier;
using Assets.Scripts.Mdl.CaltaRex;
using DG.Tweening;
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace Assets.Scripts.Games.CaveRun
{
    public class CaveRunPlayScene : AbstractGameScene
    {
        /// <summary>
        /// Pending 2.1 s timer from Restart that calls BeginRun; disposed in DestroyGame so it
        /// cannot fire after the scene is gone.
        /// </summary>
        private IDisposable restartTime;
        /// <summary>
        /// Pending 2.1 s timer from OnHitGround that calls Restart; disposed in DestroyGame for the
        /// same reason.
        /// </summary>
        private IDisposable hitGroundTimer;
        /// <summary>
        /// Set in SetSceneDm and cleared in RaiseOnCompletedOnDestroy, so it is null before setup
        /// and after the scene ends.
        /// </summary>
        public static CaveRunPlayScene ins;

        public CaveParallax parallax;
        public CaveRunCharacterView character;
        public BasePrefabProvider prefabProvider;

        public Camera cam;

        public CaveRunFixedUI fixedUI;

        public CaveRunInput caveInput;

        /// <summary>
        /// Gates scoring, stage ticking and crash handling; it is true from BeginRun until the next
        /// OnHitGround.
        /// </summary>
        public bool isPlaying = false;


        public ReactiveProperty<float> score;
        public ReactiveProperty<int> collectedCoinCount;

        public CaveRunSfx caveSfx;

        public CaveRunStageDm stageDm;

        public GmTextNotifierManager textNotifier;

        void Awake()
        {
            // The character starts inactive; this class next touches it through Init in
            // DelayedFire.
            this.character.gameObject.SetActive(false);
        }

        public override void SetSceneDm(global::App.EvneMex.SceneResDm sceneDm, ValnoVo starter)
        {
            // The frame rate is raised to 30 for the game and set to 16 again in DestroyGame.
            Application.targetFrameRate = 30;

            base.SetSceneDm(sceneDm, starter);
            ins = this;
            this.score = new ReactiveProperty<float>();
            this.stageDm = new CaveRunStageDm();
            this.stageDm.stagePassed = OnStagePass;
            this.collectedCoinCount = new ReactiveProperty<int>();

            this.fixedUI.InitUI(this);


            this.parallax.Restart();

            // The coroutine runs only up to its first wait here, so InitSwf on the next line runs
            // before the prompts are queued.
            StartCoroutine(DelayedFire());
            caveSfx.InitSwf(sfx);
        }

        private void OnStagePass(int stageIndex)
        {
        }

        IEnumerator DelayedFire()
        {
            // Waiting for the end of the frame lets the rest of SetSceneDm finish before the
            // notifier is used.
            yield return new WaitForEndOfFrame();

            this.textNotifier.AddText(new GmTextNotifierVm
            {
                text = global::App.Dm.LangDm.ins.Lcl("hazir", "hazır").RallarexToUpper(),
                duration = 1.5f,
                showAnimType = GmtAnimType.Fade,
                hideAnimType = GmtAnimType.Fade,
                waitingAnimType = GmtWaitingAnimType.ShakeScale,
                showDuration = .1f,
                hideDuration = .1f
            });
            // Second prompt, queued behind the first one.
            this.textNotifier.AddText(new GmTextNotifierVm
            {
                text = global::App.Dm.LangDm.ins.Lcl("kos", "koş").RallarexToUpper(),
                duration = 1.5f,
                showAnimType = GmtAnimType.Fade,
                hideAnimType = GmtAnimType.Fade,
                waitingAnimType = GmtWaitingAnimType.ShakeScale,
            });

            // Timeline: prompts at 0 s, character Init at about 2 s, run start at about 3 s.
            yield return new WaitForSeconds(2f);
            this.character.Init();

            yield return new WaitForSeconds(1f);
            BeginRun();
        }

        private void BeginRun()
        {
            // Stage progress and score are cleared at every run start, including each one after a
            // restart.
            stageDm.Reset();
            this.isPlaying = true;
            this.score.Value = 0;
            this.character.SetState(CaveRunCharState.Run);
        }

        public void OnHitGround()
        {
            // The guard makes only the first hit of a run count; later hits while stopped do
            // nothing.
            if (this.isPlaying)
            {
                this.isPlaying = false;
                this.parallax.StopParallax();

                this.cam.DOShakeRotation(1.3f, 1, 12, 50, true);

                caveSfx.Play("crash");

                // The 2.1 s delay lets the 1.3 s camera shake and the crash sound play out before
                // the restart.
                this.hitGroundTimer = Observable.Timer(TimeSpan.FromSeconds(2.1f)).Subscribe(_ =>
                {
                    Restart();
                });
            }
        }

        void Update()
        {
            // The score only grows while playing and while the character is in a run or jump
            // state; in other states it stays where it is.
            if (this.isPlaying && this.character.state.IsJumpOrRun())
            {
                this.stageDm.Tick();

                var val = this.score.Value;

                // Scaling by deltaTime gives 10 points per second at any frame rate: at 30 fps
                // each frame adds about 0.33.
                val += Time.deltaTime * 10f;


                this.score.Value = val;

            }
        }

        public override void Restart()
        {
            // All reset work is in this callback so it can run either at once or from the ad call.
            System.Action restartCallback = () =>
            {
                base.Restart();
                stageDm.Reset();
                this.character.Restart();
                this.parallax.Restart();
                // Another 2.1 s passes after the reset before BeginRun sets isPlaying again.
                this.restartTime = Observable.Timer(TimeSpan.FromSeconds(2.1f)).Subscribe(_ =>
                {
                    BeginRun();
                });

            };

            // About half of all restarts hand the callback to the ad call instead of running it
            // directly.
            if (RandomUtil.NextBool())
            {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(restartCallback);
            }
            else
            {
                restartCallback();
            }
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            base.RaiseOnCompletedOnDestroy();
            // Clearing the static instance stops other code from reaching a scene that is being
            // destroyed.
            ins = null;
        }

        public Vector2 GetTopRightPos()
        {
            // Viewport point (1,1) is the camera's top-right corner; it is returned in world
            // coordinates.
            return this.cam.ViewportToWorldPoint(new Vector2(1, 1));
        }

        public override void DestroyGame()
        {
            base.DestroyGame();

            if (this.hitGroundTimer != null)
            {
                this.hitGroundTimer.Dispose();
                this.hitGroundTimer = null;
            }

            if (this.restartTime != null)
            {
                this.restartTime.Dispose();
                this.restartTime = null;
            }

            // Unity destroys the object at the end of the frame, so the log line below can still
            // read this.gameObject.
            Destroy(this.gameObject);

            Application.targetFrameRate = 16;
            Debug.Log("Destroy: " + this.gameObject + "/ FPS: " + Application.targetFrameRate);
        }
    }
}
