/*
 * Per-stage data for brick breaker: a time value and a ball count.
 */
using Assets.Scripts.Games.Common.GameModel.LevelModel;

namespace Assets.Scripts.Games.BrickBreaker
{
    public class BrickBreakerGameStageDm : LevelItemModel
    {
        public int time;
        public int numOfBalls;
    }
}
