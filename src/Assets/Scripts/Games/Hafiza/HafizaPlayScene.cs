/*
 * Runs the memory card scene: each restart builds a stage model, creates a view per card in a
 * grid, links the two views of each pair and plays an intro animation. Clicks open at most two
 * cards into cardTempPool. A match starts a coroutine that removes the pair and ends the game when
 * none remain. A mismatch starts a coroutine that counts a wrong pair and turns the cards back,
 * and turnBackState records how far it has got.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Common.Utils.Display;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Common.Core;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.Hafiza.HafizaModel;
using Assets.Scripts.Games.Hafiza.Helpers;
using Assets.Scripts.Games.Hafiza.PlayObjests;
using Assets.Scripts.Mdl;
using Assets.Scripts.Mdl.CaltaRex;
using Assets.Scripts.Mdl.Reward;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Games.Hafiza
{
    public class HafizaPlayScene :
        MultiStageBaseGameScene<HafizaDm, HafizaDm, HafizaStageModel>
    {
        public HafizaCardView cardViewPrefab;

        public FenbetoFixedUIGrid cardsHolder;
        private BundleResDm bundle;
        private HafizaCardLayoutHelper cardLayoutHelper;

        public List<HafizaCardView> cardViewList;

        public List<HafizaCardView> cardTempPool;
        private Coroutine turnBackCoroutine;
        /// <summary>
        /// -1 means no turn-back is pending, 0 means the wrong pair is not counted yet, 1 means it
        /// is counted but the cards are still shown, and 2 means they have been turned back.
        /// </summary>
        int turnBackState = -1;
        bool isGameEnd = false;
        int wrongClickCount;
        private int restartCounter;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter)
        {
            base.SetSceneDm(sceneDm, starter);
            restartCounter = 0;
            if (gameDm.currentLevel == null) gameDm.currentLevel = gameDm.stageList.First();
            this.Restart();
        }

        public override void Restart()
        {
            if (cardViewList != null)
                cardViewList.ClearViewList();
            Action action = () =>
            {
                base.Restart();
                isGameEnd = false;
                // Starts at 1, so the score division in GameEndAction never divides by zero.
                wrongClickCount = 1;
                coinProgressView.ProgressTo(0);
                cardViewList = new List<HafizaCardView>();
                cardTempPool = new List<HafizaCardView>();
                currentLevel.PrepareStage();

                var rect = cardViewPrefab.transform as RectTransform;
                cardsHolder.InitGrid(currentLevel.colCount, currentLevel.rowCount, rect.sizeDelta.x, rect.sizeDelta.y);

                bundle = this.sceneDm.GetBundleByTag("game");
                // The prefab stays active while it is cloned so the new views start active, and it
                // is hidden afterwards.
                cardViewPrefab.gameObject.SetActive(true);
                foreach (var pair in currentLevel.cardPairList)
                {
                    var v1 = CreateCardView(pair, pair.card_0);
                    var v2 = CreateCardView(pair, pair.card_1);
                    v1.sibling = v2;
                    v2.sibling = v1;
                }

                cardViewPrefab.gameObject.SetActive(false);
                cardsHolder.BuildGrid();

                // Must run after BuildGrid, because the helper takes each card's grid position
                // from its current anchored position.
                cardLayoutHelper = new HafizaCardLayoutHelper();
                cardLayoutHelper.PlayShuffleAnimation(cardViewList, cardsHolder);
                // The counter only grows when setup actually runs, so the first Restart, from
                // SetSceneDm, sees 0 and shows no ad.
                restartCounter++;
            };
            // At even counts (2, 4, 6, ...), a coin flip decides whether setup is handed to the ad
            // call instead of being run here.
            if (restartCounter > 0
                && restartCounter % 2 == 0
                && RandomUtil.NextBool())
            {
                Singleton<CalvaRex>.Instance.ShowRewardOrInterstitalAd(action);
            }
            else
            {
                action.Invoke();
            }
        }

        HafizaCardView CreateCardView(HafizaCardPair pairModel,
                                      HafizaCardVM cardModel)
        {
            var cardView = Instantiate<HafizaCardView>(cardViewPrefab, cardsHolder.transform,
                false);
            // Model and pair are set before InitView, because InitView reads listOrder and
            // pair.index to name the object.
            cardView.model = cardModel;
            cardView.pair = pairModel;

            var sprite = bundle.LoadAsset<Sprite>(cardModel.imgName);
            cardView.InitView(sprite);

            cardsHolder.AddGridCell(cardView.gameObject, cardModel.colIndex,
                                    cardModel.rowIndex);
            cardView.GetComponent<Button>().onClick.AddListener(() => OnCardClick(cardView));

            cardViewList.Add(cardView);
            return cardView;
        }

        public void RestartAction()
        {
            sfx.Play("harp4", 1);
            this.Restart();
        }

        void OnCardClick(HafizaCardView cardView)
        {
            if (cardView.isOpen)
                return;

            // A third click while a mismatched pair is still shown cuts the turn-back short: the
            // pending steps finish at once, and the click is used up without opening the card.
            if (cardTempPool.Count > 1)
            {
                if (turnBackState == 0 || turnBackState == 1)
                {
                    base.StopCoroutine(turnBackCoroutine);
                    this.turnBackCoroutine = null;
                    // In state 0 the mismatch has not been counted yet, so it is counted here
                    // before both cards turn back.
                    if (turnBackState == 0)
                    {
                        WrongPairAction();
                        turnBackState = 1;
                        ClearTemp();
                        turnBackState = 2;
                    }
                    else if (turnBackState == 1)
                    {
                        ClearTemp();
                    }

                    turnBackState = -1;
                }

                return;
            }

            this.sfx.Play("DogruE0", 1);
            if (cardTempPool.Count == 0)
            {
                turnBackState = -1;
                cardView.TurnFrontSide();
                cardTempPool.Add(cardView);
            }
            else if (cardTempPool.Count == 1)
            {
                cardView.TurnFrontSide();
                cardTempPool.Add(cardView);
                // Both views of a pair share the same HafizaCardPair instance, so equal references
                // mean the cards match.
                if (cardTempPool.First().pair == cardView.pair)
                {
                    turnBackState = -1;
                    StartCoroutine(FoundAction());
                }
                else
                {
                    // The handle is kept so that a later click can stop this coroutine early.
                    turnBackCoroutine = StartCoroutine(TurnPairBack());
                }
            }
        }

        IEnumerator FoundAction()
        {
            var view_0 = cardTempPool.First();
            var view_1 = cardTempPool.Last();
            // The pool is emptied before the first yield, so the player can start a new attempt
            // while this pair animates.
            cardTempPool.Clear();
            yield return new WaitForSeconds(0.2f);
            if (RandomUtil.NextBool())
            {
                this.sfx.Play("Dogru2", 1);
            }
            else
            {
                this.sfx.Play("Update0", 1);
            }
            yield return new WaitForSeconds(1.2f);
            // The pair only counts as found after about 1.4 s, and the progress and end checks
            // below rely on this state.
            view_0.pair.state = HafizaCardPairState.Found;

            view_0.MoveOutside();
            view_1.MoveOutside();

            var ratio = this.currentLevel.CompletedRatio();
            this.coinProgressView.ProgressTo(ratio);
            /* Check all cards are found */
            var remainingPairs = this.currentLevel.RemainingPairCount();
            if (remainingPairs == 0)
            {
                yield return new WaitForSeconds(0.5f);
                GameEndAction();
            }
        }

        public override void PlayNextStage()
        {
            base.PlayNextStage();
        }

        void GameEndAction()
        {
            if (this.gameDm == null || this.gameDm.currentLevel == null)
                return;

            isGameEnd = true;
            // Two mismatches (wrongClickCount 3) at difficulty 2 give 100/3 = 33.3, then 66.7,
            // then about 6666.
            var score = (100 / (float)wrongClickCount);
            score *= currentLevel.difficulty;
            score *= 100;

            var wrongClickForRemoveStar = (int)Math.Round(wrongClickCount / 3d);

            // Math.Round rounds halves to even, so difficulty 1 adds round(0.5) = 0 and difficulty
            // 2 adds 1. With wrongClickCount 3, one coin is removed and difficulty 2 pays 10 + 1 -
            // 1 = 10. No coins are added once the deduction cancels the base.
            int rewardedCoin = 10 + (int)Math.Round((double)(currentLevel.difficulty / 2f)) - wrongClickForRemoveStar;
            if (rewardedCoin > 0)
                this.rs.AddSkillCoin(rewardedCoin);


            var scoreVM = RewardService.ins.CreateGameScoreVM();
            scoreVM.isWin = true;
            scoreVM.showNextStageBtn = true;
            scoreVM.score = (int)score;
            // Every finished game reports three stars, whatever the number of wrong clicks.
            scoreVM.starCount = (int)Math.Floor((double)3);
            this.gameDm.OnCurrentModelCompleted(scoreVM.starCount);
            this.starter.ShowScoreScreen(scoreVM);
        }

        IEnumerator TurnPairBack()
        {
            // Waits 0.3 s before counting the mismatch, then shows the pair for 1 s before turning
            // it back; each state value marks where OnCardClick can take over.
            turnBackState = 0;
            yield return new WaitForSeconds(0.3f);
            WrongPairAction();
            turnBackState = 1;
            yield return new WaitForSeconds(1);
            this.turnBackCoroutine = null;
            ClearTemp();
            turnBackState = 2;
        }

        void WrongPairAction()
        {
            wrongClickCount++;
        }

        private void ClearTemp()
        {
            foreach (var tempView in this.cardTempPool)
                tempView.TurnBackSide();
            cardTempPool.Clear();
        }
    }
}
