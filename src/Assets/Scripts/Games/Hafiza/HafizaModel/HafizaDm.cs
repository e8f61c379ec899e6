/*
 * Memory-game data that adds a list of card categories, starting empty, to the shared stage
 * handling.
 */
using System.Collections.Generic;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;

namespace Assets.Scripts.Games.Hafiza.HafizaModel
{
    public class HafizaDm : GameBaseDm<HafizaDm, HafizaStageModel>
    {
        public List<HafizaCardCategory> categories;
        
        public HafizaDm()
        {
            categories = new List<HafizaCardCategory>();
        }
    }
}
