/*
 * One Sapan stage: the shared level fields, a time that LoadLevel uses as the timer's start, and a
 * ball count.
 */
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using Assets.Scripts.Games.Common.GameModel.LevelModel;

namespace Assets.Scripts.Games.Sapan.GameModel
{
    public class SapanGameStageDm : LevelItemModel
    {
       public int time;
       public int numOfBalls;
    }
}
