/*
 * Base scene component that holds the scene resource data and starter value passed to SetSceneDm.
 * It gives subclasses shortcuts to the shared sound player and reward service and defines
 * overridable flow hooks. Restart resets the reward service's buffered entity, and DestroyGame
 * drops both references and then forces a garbage collection. TrayingToPlayInAccessibleLevel
 * raises an IAP dialog whose buttons call the two virtual click handlers.
 */
using System;
using Assets.Scripts.Common.CommonComps.MiscComps;
using App.EvneMex;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Games.Common.GameComps.GmTextNotifier;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Assets.Scripts.Mdl.Reward;
using Assets.Scripts.Games.Common.GameScoreView;

namespace Assets.Scripts.Games.Common.Core
{
    public class AbstractGameScene : SmObservableTriggerBase, IGameScene, IViewNode
    {
        public CoinProgressView coinProgressView;
        
        [UnityEngine.HideInInspector]
        public ValnoVo starter;
        
        [UnityEngine.HideInInspector]
        public global::App.EvneMex.SceneResDm sceneDm;

        /// <summary>
        /// Overrides must call this first so the references are set before they are read;
        /// MultiStageBaseGameScene fetches its game model right after this call.
        /// </summary>
        public virtual void SetSceneDm(global::App.EvneMex.SceneResDm sceneDm,ValnoVo starter)
        {
            this.starter = starter;
            this.sceneDm = sceneDm;
        }

        protected GmEffectPlayer sfx => GmEffectPlayer.ins;
        protected RewardService rs => RewardService.ins;

        /// <summary>
        /// Empty here; MultiStageBaseGameScene overrides it to advance to the next level.
        /// </summary>
        public virtual void PlayNextStage()
        {
        }

        public virtual void Restart()
        {
            rs.ResetBufferEntity();
        }

        public virtual void DestroyGame()
        {
            sceneDm = null;
            starter = null;
            
            // Runs a full collection right after both references are released.
            GC.Collect();
        }

        
        
        protected override void RaiseOnStart()
        {
            
        }

        protected override void RaiseOnAwake()
        {
            
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            
        }

        protected void TrayingToPlayInAccessibleLevel()
        {
            // The dialog's OK and cancel actions go to the two virtual handlers below, which do
            // nothing unless a subclass overrides them.
            var iapDialogTrigger = new IAPDialogTrigger(OnIAPDialogOkClick, OnIAPDialogCancelClick);
            iapDialogTrigger.GameLevelTriggerAction();
        }

        protected virtual void OnIAPDialogCancelClick()
        {

        }

        protected virtual void OnIAPDialogOkClick()
        {

        }
    }
}
