/*
 * Stage and region models for coloring images. Each region holds a point and, per difficulty, a
 * list of candidate colors. Preparing a stage draws one random color index and applies it to every
 * region.
 */
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Games.ColoringBook.CBModel
{

    public class CBMRegion
    {
        public int index;
        public int x;
        public int y;
        public bool found = false;

        /*
         * Key: Difficulty level
         * Value: Color List
         */
        public Dictionary<int, Color[]> colorMap;
        public Color currColor;

        public CBMRegion()
        {
            this.colorMap = new Dictionary<int, Color[]>();
        }

        /// <summary>
        /// Throws if this region has no colors for diff or if index is past the end of that list.
        /// </summary>
        public void Prepare(int diff, int index)
        {
            this.found = false;
            this.currColor = colorMap[diff][index];
        }
    }

    public class CBDiffModel
    {

    }

    public class ColoringBookStageModel : LevelItemModel
    {
        public int diffCount;

        public string imgName;
        public List<CBMRegion> regionList;

        public ColoringBookStageModel()
        {
            this.regionList = new List<CBMRegion>();
        }

        //This method must be called once a time
        public void InitStageModel()
        {
            // Needs at least one region; First throws on an empty list.
            var model0 = regionList.First();

            int i;
            // Finds the highest difficulty key from 2 down to 0 in the first region: keys {0,1}
            // give 1, and no keys leave -1.
            for (i = 2; i >= 0; i--)
            {
                if (model0.colorMap.ContainsKey(i))
                {
                    break;
                }
            }

            this.diffCount = i;
        }

        public void PrepareStageModel()
        {
            int currDiff = this.currDiff;
            var model0 = regionList.First();
            // The index is drawn from the first region's list, so every other region needs at
            // least as many colors at this difficulty.
            var list = model0.colorMap[currDiff];

            // Integer Random.Range leaves out the upper bound, so the index lies in 0..Length-1.
            int colorIndex = Random.Range(0, list.Length);

            foreach (var reg in regionList)
            {
                reg.Prepare(currDiff, colorIndex);
            }
        }

        /// <summary>
        /// Always 0, so preparation always uses the first difficulty.
        /// </summary>
        public int currDiff => 0;


    }
}
