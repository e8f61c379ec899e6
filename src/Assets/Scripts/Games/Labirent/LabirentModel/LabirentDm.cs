/*
 * Defines the maze game model: LabirentDm is the level container built on GameBaseDm, and
 * LabirentStageDm holds one level's start and end points (y measured from the image top),
 * difficulty, colors and question and answer image names.
 */
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using UnityEngine;

namespace Assets.Scripts.Games.Labirent.LabirentModel
{
    public class LabirentDm : GameBaseDm<LabirentDm, LabirentStageDm>
    {
        public override void Destroy()
        {
            base.Destroy();
        }
    }

    public class LabirentStageDm : LevelItemModel
    {
        internal int startX;

        internal int startY;

        internal int endX;

        internal int endY;

        /// <summary>
        /// Difficulty taken from the seviye attribute; it orders the stage list and multiplies
        /// score and coins.
        /// </summary>
        internal int diff;

        internal Color startColor;

        internal Color endColor;

        internal Color wallColor;

        internal Color pathColor;

        internal string stageImg;

        internal string answerImg;

    }
}
