/*
 * Stage model for ball balance, adding time and ball-count fields.
 */
using Assets.Scripts.Games.Common.GameModel.LevelModel;

namespace Assets.Scripts.Games.BallBalance
{
    public class BallBalanceGameStageDm : LevelItemModel
    {
        public int time;
        public int numOfBalls;
    }
}
