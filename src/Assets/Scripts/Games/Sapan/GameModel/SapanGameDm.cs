/*
 * Sapan game data: a stage list of SapanGameStageDm from the generic base, plus a string field the
 * parser sets.
 */
using App.Dm;
using Assets.Scripts.Games.Common.GameModel;
using UnityEngine;
using UnityEngine.UI;
using App.EvneMex;

namespace Assets.Scripts.Games.Sapan.GameModel
{
    public class SapanGameDm : GameBaseDm<SapanGameDm, SapanGameStageDm>
    {
       public string foo;
    }
}
