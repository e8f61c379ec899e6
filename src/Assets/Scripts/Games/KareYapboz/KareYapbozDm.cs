/*
 * Game model for this puzzle; diff reads the current level's difficulty, which sets both board
 * size and shuffle length.
 */
using App;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;


namespace Assets.Scripts.Games.KareYapboz {
    public class KareYapbozDm : GameBaseDm<KareYapbozDm, KareYapbozStageDm> {
        public int diff { get { return this.currentLevel.difficulty; } }
    }
}
