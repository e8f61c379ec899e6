/*
 * Game model whose stages are KediFareGameStageDm entries, typed through GameBaseDm.
 */
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Assets.Scripts.Games.Common.GameModel;
using App.EvneMex;
using UnityEngine;

namespace Assets.Scripts.Games.KediFare
{
    public class KediFareGameDm : GameBaseDm<KediFareGameDm, KediFareGameStageDm>
    {
        
    }

}
