/*
 * Game data for the coloring book: palettes keyed by their order in the data, which the color UI
 * looks up by difficulty, plus the maze levels, the current paint color and the chosen game type.
 * The game type decides whether the level list comes from the maze levels or from the base stages.
 */
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Games.ColoringBook.CBModel
{
    public class ColoringBookDm : GameBaseDm<ColoringBookDm, ColoringBookStageModel>
    {

        public enum GameType
        {
            ColoringImage = 0,
            FreeStyle = 1,
            MazePaint = 2
        }

        public struct XColor
        {
            public Color color;
            public string hex;
        }

        public List<ColoringBookStageModel> mazeLevelList;
        public Dictionary<int, List<XColor>> colorMap;
        public Color currColor;

        GameType selectedType;

        public ColoringBookDm()
        {
            this.colorMap = new Dictionary<int, List<XColor>>();
            this.hasStaggeredLevels = false;
        }

        public void SetGameType(int typeNo)
        {
            // The int is cast without a check; 0, 1 and 2 map to the three declared types.
            this.selectedType = (GameType)typeNo;
        }

        public override List<LevelItemModel> GetLevelItemModels()
        {
            if (this.selectedType == GameType.MazePaint)
            {
                // Maze mode returns the maze list, which the parser fills apart from the regular
                // stages.
                return this.mazeLevelList.Cast<LevelItemModel>().ToList();
            }
            return base.GetLevelItemModels();
        }


    }
}
