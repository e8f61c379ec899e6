/*
 * Level-based game model for ZipZip; all its behaviour comes from GameBaseDm, with
 * ZipZipGameStageDm stages.
 */
using Assets.Scripts.Games.Common.GameModel;

namespace Assets.Scripts.Games.ZipZip
{
    public class ZipZipGameDm : GameBaseDm<ZipZipGameDm, ZipZipGameStageDm>
    {
    }
}
