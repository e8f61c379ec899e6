/*
 * Runs a timed multiple-choice quiz on four option views laid out in a 2×2 grid. On page ready a
 * start layer is shown. Once it begins the quiz, each question is shown and counted down in
 * Update. A click or a timeout changes the entity's state, and NextQuestionAction moves on after a
 * delay. Only the Active state accepts clicks and runs the timer. When no question remains, a
 * score window from a shared bundle is shown if the bundle is ready; otherwise the activity simply
 * completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.EvneMex.ResDownloader;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows;
using Assets.Scripts.App.Comp.ProgresBar;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.Media.Video;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lms.Elifba.EbQuiz
{
    public class EbQuizPageView : EbBaseDmPageView<EbQuizPageModel>, IGameScene,IEbNavUIListenerView
    {
        EbQuizDm quizData;
        EbQuizEntityDm currEntity;


        List<EbQuizOptionView> optViews;
        public EbQuizHeaderPanel headerPanel;
        public Text scoreText, currIndexText, totalCountText;
        /// <summary>
        /// Seconds left on the current question; reset to waitTimeLen each time a question is
        /// shown.
        /// </summary>
        float questionWaitTime;
        float waitTimeLen;
        int questionCount;
        public EbQuizOptionView optPrefab;
        object veiw;
        EbQuizOptionView correctOptView;
        public GameProgressBar timeProgress;
        public EbQuizStartLayer startLayer;
        /// <summary>
        /// Created on the first OnPageReady only, and reused afterwards.
        /// </summary>
        PostBundleDownloader gmSharedBundle;


        public override void InitPageView(EbPageBaseModel model)
        {
            base.InitPageView(model);

            waitTimeLen = this.model.vars.waitTime;           
            optViews = new List<EbQuizOptionView>();
            // Cell i sits at column i % 2 and row floor(i / 2): 0→(0,0), 1→(1,0), 2→(0,1),
            // 3→(1,1). UpdateOptViews indexes these views by option position, so a question has at
            // most four options.
            for (int i = 0; i < 4; i++)
            {
                var x = i % 2;
                var y = (int)Math.Floor(i / 2f);

                var _view = Instantiate(optPrefab, optPrefab.transform.parent, false);
                _view.gameObject.SetActive(true);
                // _view is declared inside the loop, so each button's handler passes its own view.
                _view.GetComponent<Button>().onClick.AddListener(() => {
                    OptClickAction(_view);
                });

                optViews.Add(_view);
                _view.cellIndex = i;
                _view.colIndex = x;
                _view.rowIndex = y;
              
                _view.PlayHideAnim();
            }
            optPrefab.gameObject.SetActive(false);
            startLayer.InitLayer(this);
        }

        public override void DidHideTranSitionEnd()
        {
            base.DidHideTranSitionEnd();
        
            // Clearing the entity stops both the countdown and click handling while the page is
            // hidden.
            currEntity = null;
        
            headerPanel.StopAction();
            startLayer.StopAction();
        }
        /// <summary>
        /// Pause before the next question when NextQuestionAction is called with -1 and a question
        /// was already shown.
        /// </summary>
        float waitTime = 1.4f;
      

        void OptClickAction(EbQuizOptionView view)
        {
            // The state leaves Active on the first answer, so later clicks on the same question
            // are ignored.
            if (currEntity == null || currEntity.state != EbQuizEntityState.Active)
            {
                return;
            }
            if (view.isCorrectOpt) {
                int completedIndex = quizData.currIndex;
                // Only correct answers record a chunk, and the completed count later sets the coin
                // value.
                model.regEntity.OnChunkCompleted(completedIndex);
                GmEffectPlayer.ins.Play("levelCompleted", 1f);
                view.CorrectClickAction();
                currEntity.state = EbQuizEntityState.Correct;

                StartCoroutine(NextQuestionAction(-1f));
            }
            else {
                GmEffectPlayer.ins.PlayRandom(EffectNames.Yanlis, 1f);
                view.WrongClickAction();
                currEntity.state = EbQuizEntityState.Wrong;
                // A wrong answer highlights the correct option after 0.6 s, then moves on 1 s
                // later plus the usual waitTime.
                StartCoroutine(ShowCorrectOptView());
            }
            headerSection.GetComponent<EbQuizHeaderSection>().UpdateFields(quizData);
        }


        void Update()
        {
            if (!isActivePage) {
                return;
            }
            if (currEntity == null) {
                return;
            }
            if (currEntity.state != EbQuizEntityState.Active) {
                return;
            }
            if (headerPanel.waitState) {
                return;
            }
            // The countdown is paused while the header panel waits or the start layer is still
            // showing.
            if (startLayer.isActiveAndEnabled) {
                return;
            }
            if (questionWaitTime > 0)
            {
                questionWaitTime -= Time.deltaTime;

                // In the last 10 seconds a tick sound starts whenever no other effect is playing,
                // so it repeats until the time runs out.
                if(questionWaitTime <= 10)
                {
                    if (!GmEffectPlayer.ins.IsPlaying())
                    {
                        Assets.Scripts.Mdl.Media.Sound.GmEffectPlayer.ins.Play("tick_tac_0", 1f);
                    }
                }
               
                // Example: waitTimeLen 20 with 5 seconds left draws the bar at 0.25.
                var updateRatio = questionWaitTime / waitTimeLen;
                timeProgress.ProgressTo(updateRatio);
            }
            else
            {
                // A timeout counts as unanswered (Empty), plays the answer sound and moves on
                // after 1 s.
                currEntity.state = EbQuizEntityState.Empty;
                GmEffectPlayer.ins.PlayRandom(EffectNames.Cevap);
                StartCoroutine(NextQuestionAction(1f));
            }
        }

        IEnumerator ShowCorrectOptView()
        {
            yield return new WaitForSeconds(0.6f);

            // The correct option is highlighted only if the question is still Wrong and has not
            // been cleared by hiding the page.
            if (currEntity != null)
            {
                if (currEntity.state == EbQuizEntityState.Wrong)
                {
                    if (correctOptView != null)
                    {
                        correctOptView.CorrectClickAction();
                    }
                }
            }

            yield return new WaitForSeconds(1f);

            StartCoroutine(NextQuestionAction(-1f));
        }

        public override void DidShowTranSitionEnd()
        {
            base.DidShowTranSitionEnd();
        }

        protected override void OnPageReady()
        {
            Debug.Log("data hazır " + quizData);
            headerPanel.InitPanel(this);
            startLayer.ShowLayer();
            if (gmSharedBundle == null)
            {
                gmSharedBundle = PostBundleDownloader.CreateInstance("game_shared");
                gmSharedBundle.onReady += GmSharedBundleReady;
                gmSharedBundle.PrepareBundle();
            }
        }

        void GmSharedBundleReady()
        {
            Debug.Log("gmsharedbundle hazır ............");
        }
       
        public void BeginNewQuiz()
        {
            quizData = model.GenerateDm();
            StartCoroutine(NextQuestionAction());

        }
        IEnumerator NextQuestionAction(float wait = -1)
        {
            // -1 means the default: waitTime after a previous question, or one frame for the
            // first.
            if (wait != -1)
            {
                yield return new WaitForSeconds(wait);   
            }
            else
            {
                if (currEntity != null)
                {
                    yield return new WaitForSeconds(waitTime);
                }
                else
                {
                    yield return null;
                }
            }


            currEntity = quizData.GetNext();
            headerSection.GetComponent<EbQuizHeaderSection>().UpdateFields(quizData);
            // GetNext yields null once the questions run out, which ends the quiz.
            if (currEntity == null)
            {
                QuizCompleteAction();
            }
            else
            {
                currEntity.state = EbQuizEntityState.Active;
                UpdateOptViews();
            }
        }

        void UpdateOptViews()
        {
            // Restarts the full countdown and resets the progress bar for the new question.
            questionWaitTime = waitTimeLen;
            timeProgress.ProgressTo(0, true);
            var assetProvider = EbAssetProvider.current;
            var soundClip = assetProvider.LoadContentAsset<AudioClip>(currEntity.soundName);
            headerPanel.SetContent(soundClip);
            headerPanel.SetEntity(this, currEntity);
            List<EbSprite> sprites = new List<EbSprite>();
            float max = 0;
            int spriteIndex = 0;
            for (int i = 0; i < currEntity.options.Count; i++)
            {
                var opt = currEntity.options[i];
                var optView = optViews[i];

                // Only image options get a sprite; text options are filled further below.
                if (opt.imgName != null)
                {
                    EbSprite sprite;
                    if (model.vars.useAtlasImage)
                    {
                        sprite = assetProvider.CreateEbSprite(opt.imgName);
                    }
                    else
                    {
                        var currSprite = assetProvider.LoadContentAsset<Sprite>(opt.imgName);
                        sprite = new EbSprite()
                        {
                            scale = 1,
                            sprite = currSprite
                        };

                        // Tracks the tallest texture, which the scale step below divides by.
                        max = Math.Max(currSprite.texture.height, max);                      
                    }
                    sprites.Add(sprite);
                }
            }

            if (!model.vars.useAtlasImage)
            {
                if (sprites.Count() != 0)
                {
                    for (int i = 0; i < sprites.Count(); i++)
                    {
                        var currData = sprites[i];
                        // Scales are relative to the tallest image. Example: heights 200 and 400
                        // give 0.5 and 1. The changed copy is stored back into the list.
                        currData.scale = currData.sprite.texture.height / max;
                        sprites[i] = currData;
                    }
                }
            }


            for (int i = 0; i < currEntity.options.Count; i++)
            {
                var opt = currEntity.options[i];
                var optView = optViews[i];

                if (opt.imgName != null)
                {
                    // sprites only get entries for image options, so they are taken in order
                    // with their own counter.
                    var sprite = sprites[spriteIndex++];
                    optView.SetContent(i, sprite);
                }
                else
                {
                    optView.InitTextFields(i, opt);
                }

                if (currEntity.correctIndex == opt.index)
                {
                    optView.isCorrectOpt = true;
                    // Remembered so that a wrong answer can highlight the correct option.
                    correctOptView = optView;
                }
                else
                {
                    optView.isCorrectOpt = false;
                }
                optView.PlayHideAndShowAnim();
            }
        }

        private void QuizCompleteAction()
        {
            // Without a ready shared bundle there is no score window, and the activity completes
            // at once.
            if (gmSharedBundle == null || gmSharedBundle.currState != PostBundleState.Ready)
            {
                onPageActivityCompleted(this);
                return;
            }

            GameScoreVM scoreVm = quizData.CreateScoreVm();
            if (scoreVm.isWin)
            {
                GmEffectPlayer.ins.PlayRandom(EffectNames.Kazandin.ToString(), 1f);
            }
            else
            {
                GmEffectPlayer.ins.PlayRandom(EffectNames.Kaybettin.ToString(), 1f);
            }
            scoreVm.showNextStageBtn = true;

            var scoreWindow = Instantiate(gmSharedBundle.LoadAsset<GameObject>("GameScoreWindow").GetComponent<DSWindow>());
            scoreWindow.gameObject.SetActive(true);
            var scorePanel = scoreWindow.GetComponentInChildren<GameScorePanelView>();
            scorePanel.skillCoinView.gameObject.SetActive(false);
            scorePanel.infoCoinView.gameObject.SetActive(true);
            // The coin value is three per completed chunk, so 5 correct answers show 15.
            scorePanel.infoCoinView.SetValues(model.regEntity.GetCompletedCount() * 3, 0);
            // The page is passed as the game scene, so the window's buttons call Restart,
            // PlayNextStage or DestroyGame here.
            scorePanel.InitPanel(scoreVm, this, null);
        }

        /// <summary>
        /// The quiz is built from its page model by the lesson player, not started by a game
        /// starter; it is a game scene only for the shared score window's buttons.
        /// </summary>
        public void SetSceneDm(App.EvneMex.SceneResDm sceneDm, ValnoVo starter)
        {
        }

        public void Restart()
        {
            // Generates fresh quiz data and starts from its first question.
            BeginNewQuiz();
        }

        public void PlayNextStage()
        {
            onPageActivityCompleted(this);
        }

        public void DestroyGame()
        {
            // Leaving the game fires a scene command that exits the LMS content.
            App.EvneMex.Facade.ins.Fire(new Assets.Scripts.App.Commands.SceneCommand()
            {
                action = App.Dm.SceneAction.ExitLmsContent
            });
        }

        public void UIPlayAction()
        {
            // The play button hides the start layer, unless it is already fading or playing its
            // intro.
            if (startLayer) {
                if (!startLayer.IsHidingOrIntroPlaying()) {
                    startLayer.HideAndDisable();
                }
            }
        }

        public void UIPauseAction()
        {
           
        }
    }
}
