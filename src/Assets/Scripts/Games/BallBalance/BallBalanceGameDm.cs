/*
 * Game data model for ball balance, typed on itself and on its stage model.
 */
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;

namespace Assets.Scripts.Games.BallBalance
{
    public class BallBalanceGameDm : GameBaseDm<BallBalanceGameDm, BallBalanceGameStageDm>
    {
        
    }
}
