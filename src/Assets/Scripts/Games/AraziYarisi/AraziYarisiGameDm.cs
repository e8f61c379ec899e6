/*
 * Empty model class that binds the shared game base to this race's stage type.
 */
using Assets.Scripts.Games.Common.GameModel;

namespace Assets.Scripts.Games.AraziYarisi
{
    public class AraziYarisiGameDm : GameBaseDm<AraziYarisiGameDm, AraziYarisiGameStageDm>
    {
      
    }
}
