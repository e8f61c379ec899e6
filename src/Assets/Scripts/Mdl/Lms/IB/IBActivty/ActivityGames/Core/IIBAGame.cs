/*
 * Activity game contract, started through StartGame.
 */
using Assets.Scripts.App.Comp.SceneComp;

namespace Assets.Scripts.Mdl.Lms.IB.IBActivty.ActivityGames.Core {
    public interface IIBAGame {
        void StartGame();
    }
}
