/*
 * One level of the puzzle, adding a difficulty from 1 to 3 set by the parser.
 */
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Games.Common.GameModel.LevelModel;

namespace Assets.Scripts.Games.KareYapboz {
    public class KareYapbozStageDm : LevelItemModel {
        public int difficulty;
    }
}
