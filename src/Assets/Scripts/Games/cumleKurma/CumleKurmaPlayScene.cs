/*
 * Runs rounds of a game built from question sentences. It loads a question set for the current
 * language, takes questions from the level manager, and passes each one to the word and info
 * views. Each round starts a countdown scaled by the question's difficulty. A round ends by
 * completion, revealed answer or timeout, and each path sets the static lock, pauses the timer and
 * shows the info panel. The settings panel changes the level manager's filter and then calls
 * OnCatChanged, which builds from the new pool.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameComps.GameTimers;
using Assets.Scripts.Games.cumleKurma.gameModel;
using Assets.Scripts.Games.cumleKurma.gameObjects;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Reward;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.cumleKurma
{
    public class CumleKurmaPlayScene : AbstractGameScene, IGameTimerListener
    {
        private CumleKurmaDm dm;

        public CumleKurmaLevelManager levelMng;

        public CumleKurmaWordContainer wordContainer;
        public TextAsset jsonData_tr;
        public TextAsset jsonData_uz;
        public TextAsset jsonData_en;


        private CumleKurmaQuestionDm currQuestionModel;

        public CumleKurmaInfoContainer infoContainer;

        public ParticleSystem particlePrefab;

        /// <summary>
        /// Static, so it is read without a scene reference. It stays set after a finished round
        /// until a new question is built or the next button is pressed.
        /// </summary>
        public static bool lockWordInteraction = false;

        public Button nextQuestionBtnLayer;

        public GameBackwardTimerVertical timerView;

        public CumleKurmaSettingsPanel settingsPanel;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            base.SetSceneDm(sceneDm, starter);
            var selectedJson = jsonData_tr;
            // jsonData_tr is the default; the uz or en asset replaces it only when that language
            // is active and the asset is assigned.
            if (LangDm.ins.lang == RallarexLang.uz && jsonData_uz != null)
            {
                selectedJson = jsonData_uz;
            }
            else if (LangDm.ins.lang == RallarexLang.en && jsonData_en != null)
            {
                selectedJson = jsonData_en;
            }
            // With no asset the method returns after the base setup, leaving the level manager,
            // views, button and settings panel uninitialized.
            if (selectedJson == null)
            {
                return;
            }

            this.dm = JsonUtility.FromJson<CumleKurmaDm>(selectedJson.text);
            this.levelMng = new CumleKurmaLevelManager(dm);
            wordContainer.InitContainer(this);
            BuildNextQuestion();
            this.nextQuestionBtnLayer.onClick.AddListener(NextQuestionBtnLayerClick);
             nextQuestionBtnLayer.gameObject.SetActive(false);
            timerView.RegisterListener(this);

            this.settingsPanel.InitPanel(this,dm);
        }

        public void OnCatChanged()
        {
            sfx.Play("YeniOyun0", 1f);
            BuildNextQuestion();
        }

        void NextQuestionBtnLayerClick() {
            // Clears the lock at once, even when BuildNextQuestion defers the actual build behind
            // an ad.
            if (lockWordInteraction) {
                lockWordInteraction = false;
            }
            BuildNextQuestion();
        }
        int addShowIndex = 0;
        void BuildNextQuestion() {
             Action act = () =>
            {
                nextQuestionBtnLayer.gameObject.SetActive(false);
                currQuestionModel = levelMng.PopQuestion();
                wordContainer.Build(currQuestionModel);
                infoContainer.SetModel(currQuestionModel);
                lockWordInteraction = false;
                // Allows 40 seconds per difficulty step: diff 1 gives 80 × 0.5 = 40, and diff 3
                // gives 120.
                timerView.startSecond = 80f * (currQuestionModel.diff / 2f);
                timerView.Restart();
                addShowIndex++;
            };
            // addShowIndex counts built questions and rises only inside act. After four builds it
            // is 4, so the fifth request passes act to the ad call instead of running it here.
            if (addShowIndex > 0 && addShowIndex%4==0) {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(act);
                return;
            }
            act();
            
        }

        public void QuestionCompleted()
        {
            sfx.Play("levelCompleted", 1f);
            infoContainer.ShowPanel();
            timerView.Pause();
            var itemPart = Instantiate(particlePrefab, this.wordContainer.particleHolder.transform, false);
            itemPart.gameObject.SetActive(true);
            itemPart.transform.localPosition = new Vector3(0, 0, 0);
            lockWordInteraction = true;
            this.nextQuestionBtnLayer.gameObject.SetActive(true);
            // Coins are diff × (2 + truncated 4 × progressRatio). For example, diff 2 with
            // progressRatio 0.6 gives 2×2 + 2×2 = 8.
            RewardService.ins.AddInfoCoin(2*currQuestionModel.diff + (int)(4 * timerView.progressRatio)*currQuestionModel.diff);
        }

        public void ShowAnswer()
        {
            timerView.Pause();
            sfx.Play("Cevap2", 1f);
            lockWordInteraction = true;
            infoContainer.ShowPanel();
            this.wordContainer.ShowAnswerAction();
        }


        public void NewQuestionAction()
        {
            sfx.Play("YeniOyun1", 1f);
            BuildNextQuestion();
        }

        public void OpenSettingsPanel()
        {
            this.settingsPanel.Show();
        }

        public void Tick(float time)
        {

        }

        public void OnTimeOut()
        {
            // Skips an already ended round, so a timeout after completion or a revealed answer
            // neither plays the sound nor reveals again.
            if (!lockWordInteraction)
            {
                lockWordInteraction = true;
                sfx.Play("Kaybettin2", 1f);
                infoContainer.ShowPanel();
                timerView.Pause();
                this.wordContainer.ShowAnswerAction();
            }
        }
    }
}
