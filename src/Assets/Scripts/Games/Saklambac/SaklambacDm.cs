/*
 * Ties the Saklambac game data to its state model type through the shared generic base; the play
 * screen reaches it through the static currentDm.
 */
using Assets.Scripts.Games.Common.GameModel;
using UnityEngine;

namespace Assets.Scripts.Games.Saklambac
{
    public class SaklambacDm : GameBaseDm<SaklambacDm, SaklambacStateModel>
    {
    }
}
