/*
 * Holds one picture pair with all of its candidate difference regions, and picks the subset used
 * in a single round.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using Common.Extensions;
using UnityEngine;

namespace Assets.Scripts.Games.FarkBulmaca.FBModel
{
    public class FarkBulStageDm : LevelItemModel
    {
        public List<FBPartModel> parts;
        public List<FBPartModel> currentParts;
        public string filledImgName;
        public string emptyImgName;

        /// <summary>
        /// Takes the first partNum entries of parts.Shuffle(), or all of them if there are fewer.
        /// Each chosen part gets showInIndex 0 or 1, because the int Random.Range excludes its
        /// upper bound, and has found cleared, since the same part objects come back in later
        /// rounds. FarkBulPlayScene calls this with 6.
        /// </summary>
        public List<FBPartModel> PrepareParts(int partNum)
        {
            List<FBPartModel> currentParts = new List<FBPartModel>();
            
            currentParts = parts.Shuffle().Take(partNum).ToList();
            foreach (var part in currentParts)
            {
                part.showInIndex = UnityEngine.Random.Range(0,2);
                part.found = false;
            }
            this.currentParts = currentParts;
            return currentParts;
        }


    }
}
