using System.Collections.Generic;
using Assets.Scripts.Games.Common.GameModel.LevelModel;

namespace Assets.Scripts.Games.GizliResim.GRDataModel
{
    /// <summary>
    /// One hidden-picture stage: the control, empty and sample image names and the regions to be
    /// found on the picture.
    /// </summary>
    public class GizliResimStageModel : LevelItemModel
    {
        public string controlImg;
        public string emptyImg;
        public string sampleImg;

        public List<GRRegion> regionsList;

        /// <summary>
        /// A point inside one hidden region, in image pixels with y counted from the bottom.
        /// </summary>
        public class GRRegion
        {
            public int x;
            public int y;
            public bool found = false;
        }
    }
}
