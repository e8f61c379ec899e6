/*
 * Adds showInIndex to SaklambacPartModel; FBImageView draws a part's patch only in the panel whose
 * orderIndex equals it.
 */
using Assets.Scripts.Games.Saklambac;

namespace Assets.Scripts.Games.FarkBulmaca.FBModel
{
    public class FBPartModel : SaklambacPartModel
    {
        public int showInIndex = 0;
    }
}
