/*
 * Stage model that adds timeLimit, which is read from the level XML and used by LoadLevel as the
 * timer's start seconds.
 */
using Assets.Scripts.Games.Common.GameModel.LevelModel;

namespace Assets.Scripts.Games.ZipZip
{
    public class ZipZipGameStageDm : LevelItemModel
    {
        public int timeLimit;
    }
}
