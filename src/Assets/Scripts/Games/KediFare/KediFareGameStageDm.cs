/*
 * Stage record that adds catCount, read from XML, which scales win rewards.
 */
using Assets.Scripts.Games.Common.GameModel.LevelModel;

namespace Assets.Scripts.Games.KediFare
{
    
    public class KediFareGameStageDm : LevelItemModel
    {
        public int catCount;
    }
    
}
