using System;
using Assets.Scripts.Common.CommonData.ScriptableObjects.Number;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Assets.Scripts.Games.PixelArt.ColorByNumbers.GameModel;
using Assets.Scripts.Mdl.TMU;
using Cysharp.Threading.Tasks;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Assets.Scripts.Games.JigsawPuzzle.gameModel
{
    /// <summary>
    /// One stage entry. Difficulty 1 and 2 select their own layouts, and any other value uses the
    /// level 3 layout.
    /// </summary>
    [Serializable]
    public class JigsawStageDm : LevelItemModel
    {
        public int difficulty;
    }
}
