/*
 * Stores the number of easy, medium and hard words that BoardManager must place for one level.
 */
namespace Assets.Scripts.Games.Crossword {
    using Assets.Scripts.Games.Common.GameModel.LevelModel;
    using UnityEngine;

    public class CrosswordGameStageDm : LevelItemModel {
        public int easyCount;
        public int mediumCount;
        public int hardCount;
    }
}
