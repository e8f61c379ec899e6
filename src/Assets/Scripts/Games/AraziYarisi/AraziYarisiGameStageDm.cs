/*
 * Per-level record made of the shared level model plus a timeLimit, which LoadLevel copies into
 * the timer's start seconds.
 */
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Assets.Scripts.Mdl.Reward;
using App.Dm;

namespace Assets.Scripts.Games.AraziYarisi
{
    public class AraziYarisiGameStageDm : LevelItemModel
    {
        public int timeLimit;
    }
}
