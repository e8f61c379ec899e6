/*
 * Game data model for the shooter, typed on itself and its stage model.
 */
using Assets.Scripts.Games.Common.GameModel;

namespace Assets.Scripts.Games.Batarya
{
    public class BataryaGameDm : GameBaseDm<BataryaGameDm,BataryaGameStageDm>
    {
        
    }
}
