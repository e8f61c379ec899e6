/*
 * Base contract that turns an optional scene group into a game data model.
 */
using App.EvneMex;
using UnityEngine;

namespace Assets.Scripts.Games.Common.GameModel.GameXml
{
    public abstract class GameDataAbsParser
    {
        public abstract GameAbsDm Parse(SceneGroupDm groupDm);
    }
}
