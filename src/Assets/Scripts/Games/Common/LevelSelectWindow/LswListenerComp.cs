/*
 * Receives the chosen LevelItemModel when a level is selected.
 */
using Assets.Scripts.Games.Common.GameModel.LevelModel;

namespace Assets.Scripts.Games.Common.LevelSelectWindow {
    public interface LswListenerComp {
        void OnLevelSelect(LevelItemModel levelModel);
    }
}
