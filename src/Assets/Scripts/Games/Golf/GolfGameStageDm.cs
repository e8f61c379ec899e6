using Assets.Scripts.Games.Common.GameModel.LevelModel;

namespace Assets.Scripts.Games.Golf
{
    /// <summary>
    /// One golf level; its position in the level list is its index.
    /// </summary>
    public class GolfGameStageDm : LevelItemModel
    {
    }
}
