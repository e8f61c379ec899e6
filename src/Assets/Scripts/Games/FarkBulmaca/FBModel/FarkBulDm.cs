/*
 * Binds the shared game data base to FarkBulStageDm stages and adds nothing of its own;
 * FarkBulXmlParser fills its stageList.
 */
using App.Dm;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Common.Extensions;
using UnityEngine;

namespace Assets.Scripts.Games.FarkBulmaca.FBModel
{
    public class FarkBulDm : GameBaseDm<FarkBulDm, FarkBulStageDm>
    {

    }
}
