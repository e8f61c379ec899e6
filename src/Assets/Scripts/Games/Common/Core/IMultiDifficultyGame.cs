/*
 * Lets a game switch difficulty, given as a plain integer.
 */
using Assets.Scripts.App.Comp.SceneComp;
using App.EvneMex;

namespace Assets.Scripts.Games.Common.Core {
    public interface IMultiDifficultyGame {
        void ChangeDifficulty(int diff);
    }
}
