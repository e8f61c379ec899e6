using Assets.Scripts.Games.Common.GameModel;

namespace Assets.Scripts.Games.Golf
{
    /// <summary>
    /// Game data model for the golf game's stage list.
    /// </summary>
    public class GolfGameDm : GameBaseDm<GolfGameDm, GolfGameStageDm>
    {
    }
}
