/*
 * Declares the game-wide model as a GameBaseDm specialised to itself and HamHamStageDm, adding no
 * members of its own.
 */
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using UnityEngine;
using UniRx;
using Assets.Scripts.Games.HamHam.playObjects;
using Assets.Scripts.Mdl.Reward;

namespace Assets.Scripts.Games.HamHam.gameModel
{
    public class HamHamDm : GameBaseDm<HamHamDm, HamHamStageDm>
    {
    }
}
