/*
 * Generic scene bases. AlcBaseGameScene only adds a type constraint. MultiStageBaseGameScene
 * caches the current game model from the static GameBaseDm currentDm when SetSceneDm runs and uses
 * it to step through levels. PlayNextStage advances the model and then either restarts the scene
 * or, when the new level is not accessible, raises the IAP dialog.
 */
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using UnityEngine;

namespace Assets.Scripts.Games.Common.Core
{
    public class AlcBaseGameScene<T> : AbstractGameScene where T : GameAbsDm
    {

    }

    public class MultiStageBaseGameScene<M, T, K> : AbstractGameScene where M : GameBaseDm<T, K> 
        where T : GameBaseDm<T, K> where K : LevelItemModel
    {
        protected T gameDm;

        public override void SetSceneDm(global::App.EvneMex.SceneResDm sceneDm, ValnoVo starter)
        {
            base.SetSceneDm(sceneDm,starter);
            // gameDm stays null until this runs, so PlayNextStage and currentLevel need SetSceneDm
            // to have been called first.
            gameDm = GetGameDm();
        }

        protected K currentLevel => gameDm.currentLevel;

        protected T GetGameDm()
        {
            return GameBaseDm<T, K>.currentDm;
        }

        public override void PlayNextStage()
        {
            base.PlayNextStage();
            
            gameDm.SetNextLevelModel();
            if (currentLevel.accessible)
            {
                Restart();
            }
            else
            {
                TrayingToPlayInAccessibleLevel();
            }
        }

        public override void DestroyGame()
        {
            base.DestroyGame();
            if (gameDm!=null)
            {
                // Clears the level on the model itself, which is the shared currentDm, before
                // dropping this scene's reference to it.
                gameDm.currentLevel = null;
                gameDm = null;
            }

            gameDm = null;
        }
    }
}
