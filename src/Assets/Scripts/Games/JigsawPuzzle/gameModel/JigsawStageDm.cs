/*
 * Serializable level entry whose difficulty selects the grid generator and scales scoring.
 */
using System;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using UnityEngine;

namespace Assets.Scripts.Games.JigsawPuzzle.gameModel
{
    [Serializable]
    public class JigsawStageDm : LevelItemModel
    {
        public int difficulty;
    }
}
