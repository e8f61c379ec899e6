/*
 * Runs the free coloring scene. On receiving its scene data, it loads the bundle named by the
 * targetBundle scene parameter, routes color picks into the game data and restarts right away.
 * Each restart rebuilds the stage model and hands the level sprite and region list to the play
 * section. No timer, score or ending is handled here.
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
using App.EvneMex;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.Games.ColoringBook.FreeColoring {
    public class FreeColoringPlayScene : MultiStageBaseGameScene<ColoringBookDm, ColoringBookDm, ColoringBookStageModel> {
        int totalRegCount = 0;
        int foundCount = 0;
        BundleResDm gameBundle;
        public FreeColorinPlaySection playSection;
        public CLBColorSelectUI colorSelector;
        public FenbetoParticleLayer particleLayer;
        bool gameEnd = false;

        public override void SetSceneDm(SceneResDm sceneDm, ValnoVo starter) {
            base.SetSceneDm(sceneDm, starter);
            // The bundle name comes from the scene parameters, unlike the guided scene's fixed
            // bundle name.
            gameBundle = sceneDm.GetBundle(sceneDm.sceneParams.GetValue("targetBundle"));
            colorSelector.selectEvent.AddListener(OnColorSelected);
            Restart();
        }

        public override void Restart() {
            base.Restart();

            // The stage model must be prepared before PrepareImages, which reads the level's image
            // name and region list.
            currentLevel.PrepareStageModel();
            PrepareImages();
        }

        void OnColorSelected(Color clr) {
            gameDm.currColor = clr;
        }

        void PrepareImages() {
            gameEnd = false;
            var sprite = gameBundle.LoadAsset<Sprite>(currentLevel.imgName);
            playSection.SetContent(sprite, currentLevel);
            colorSelector.UpdateButtons(0);
            totalRegCount = currentLevel.regionList.Count;
            this.foundCount = 0;
        }
    }
}
