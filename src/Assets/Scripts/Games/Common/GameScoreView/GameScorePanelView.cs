/*
 * Fills the end-of-game score window from a GameScoreVM and wires its three buttons. InitPanel
 * starts the header stars, adds one field line for the score when it is set and one for each extra
 * field pair, and shows each coin counter as the previous total plus the newly earned amount. Each
 * button hides the parent window, then after a short timer calls the ValnoVo starter if one is
 * present, otherwise the IGameScene.
 */
using System.Collections.Generic;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.Common.Core;
using DG.Tweening;
using UniRx;
using Unity.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LangData = App.Dm.LangDm;

namespace Assets.Scripts.Games.Common.GameScoreView
{
    public class GameScoreVM
    {
        public bool isWin;
        public bool showNextStageBtn;
        public string gameName;
        /// <summary>
        /// -1 means no score; InitPanel leaves out the score line only when the value is exactly
        /// -1.
        /// </summary>
        public float score=-1;
        public float maxScore=-1;
        public int starCount;
        public RewardDm.RewardEntity rewardEntity;
        public RewardDm.RewardEntity totalRewardEntity;
        public Dictionary<string, string> fieldValues;
        
        public GameScoreVM()
        {
            fieldValues = new Dictionary<string, string>();
        }

        public void AddFieldPair ( string keyText, string valueText)
        {
            // Dictionary.Add throws on a duplicate key, so each label can be added only once.
            fieldValues.Add(keyText, valueText);
        }
    }

    /// <summary>
    /// Oyun scorewindowunun ana controlleri . 
    /// </summary>
    public class GameScorePanelView : MonoBehaviour
    { 
        public GameScoreFieldLineGroup scoreFieldLinePrefab;
        public GameObject fieldsHolder;
        public Button restartBtn;
        public Button menuBtn;
        public Button nextStageBtn;

        public CoinCountView skillCoinView, infoCoinView;
        public ScoreHeaderView headerView;


        // Start is called before the first frame update
        void Start()
        {
        }

        public void AddField( string fieldName, string fieldValue)
        {

            var fieldObj = Instantiate(this.scoreFieldLinePrefab, fieldsHolder.transform, false);
            fieldObj.SetFields(fieldName, fieldValue);
        }

        public void InitPanel (GameScoreVM vm, IGameScene gameRef , ValnoVo starter)
        {
 

            headerView.InitHeader(vm.starCount);

            if (vm.score != -1)
            {
                AddScoreFieldLine(LangDm.ins.Lcl( "score" ).FirstCharToUpper() , vm.score.ToString() );
            }

            foreach (var pair in vm.fieldValues) { 
                AddScoreFieldLine(pair.Key, pair.Value);
            }

            // Coin counters are only touched when rewardEntity is set, and totalRewardEntity is
            // then read directly, so both must be provided together.
            if ( vm.rewardEntity != null) { 
                var coinHolders = new Dictionary<RewardDm.CoinType, CoinCountView>();
                coinHolders[RewardDm.CoinType.Info] = this.infoCoinView;
                coinHolders[RewardDm.CoinType.Skill] = this.skillCoinView;
                // Both counters start hidden; only the types found in the total are shown again
                // through SetValues.
                foreach (var pair in coinHolders ) { 
                    pair.Value.gameObject.SetActive(false);
                }

                foreach (var pair in vm.totalRewardEntity.coins)
                {
                    int currAmount = pair.Value;
                    int incount = 0;
                    // A type missing from rewardEntity leaves incount at 0, so the counter shows
                    // the total with no increment; for example, a total of 25 with 5 earned gives
                    // SetValues(20, 5).
                    vm.rewardEntity.coins.TryGetValue( pair.Key , out incount);
                    var coinType = pair.Key;
                    if (coinHolders.ContainsKey(coinType))
                    {
                        coinHolders[coinType].SetValues( currAmount-incount , incount );
                    }
                }
            }

            restartBtn.onClick.AddListener(delegate
            {
                CloseWindowAction();
                // The delay lets the window hide before the restart; starter is a Unity object, so
                // the bool check also treats a destroyed starter as absent.
                Observable.Timer(System.TimeSpan.FromSeconds( 1 )).Subscribe(x => {
                    if (starter)
                    {
                        starter.Restart();
                    }
                    else if (gameRef != null)
                    {
                        gameRef.Restart();
                    }
                });

            });

            menuBtn.onClick.AddListener(delegate
            {
                CloseWindowAction();
                Observable.Timer(System.TimeSpan.FromSeconds(0.5)).Subscribe(x => {
                    if (starter)
                    {
                        starter.ExitGame();
                    }
                    else if (gameRef != null)
                    {
                        gameRef.DestroyGame();
                    }
                });
            });

            nextStageBtn.onClick.AddListener(delegate
            {
                CloseWindowAction();
                Observable.Timer(System.TimeSpan.FromSeconds(1)).Subscribe(x => {
                    if (starter )
                    {
                        starter.NextSceneAction();
                    }
                    else if (gameRef != null)
                    {
                        gameRef.PlayNextStage();
                    }
                });
            });

            // The next-stage listener is still added; the button is only hidden when the view
            // model does not ask for it.
            if ( !vm.showNextStageBtn) {
                nextStageBtn.gameObject.SetActive(false);
            }

        }

        private void CloseWindowAction()
        {
            // The panel's direct parent is expected to carry the DSWindow that is hidden here.
            this.gameObject.Parent().GetComponent<DSWindow>().Hide(true);
        }

        private void AddScoreFieldLine(string keyString , string valueString)
        {
            var scoreFldLn = Instantiate(scoreFieldLinePrefab, fieldsHolder.transform, false);
            scoreFldLn.SetFields(keyString, valueString);
        }

    }


}
