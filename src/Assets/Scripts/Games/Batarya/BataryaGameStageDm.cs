/*
 * Stage model for the shooter, adding time and ball-count fields.
 */
using Assets.Scripts.Games.Common.GameModel.LevelModel;

namespace Assets.Scripts.Games.Batarya
{
    public class BataryaGameStageDm : LevelItemModel
    {
        public int time;
        public int numOfBalls;
    }
}
