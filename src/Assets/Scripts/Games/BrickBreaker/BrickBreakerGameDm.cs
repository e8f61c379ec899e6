/*
 * Brick-breaker game model: the shared base, typed with its stage model.
 */
using Assets.Scripts.Games.Common.GameModel;

namespace Assets.Scripts.Games.BrickBreaker
{
    public class BrickBreakerGameDm: GameBaseDm<BrickBreakerGameDm, BrickBreakerGameStageDm>
    {
    }
}
