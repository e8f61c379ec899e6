/*
 * Game scene view contract: takes a SceneResDm with a ValnoVo, then can restart, play the next
 * stage, or be destroyed.
 */
using Assets.Scripts.App.Comp.SceneComp;
using App.EvneMex;

namespace Assets.Scripts.Games.Common.Core {
    public interface IGameScene : IViewNode {
        void SetSceneDm(SceneResDm sceneDm, ValnoVo starter);
        void Restart();
        void PlayNextStage();
        void DestroyGame();
    }
}
