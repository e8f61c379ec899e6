using Assets.Scripts.Games.Common.GameModel;

namespace Assets.Scripts.Games.GizliResim.GRDataModel
{
    /// <summary>
    /// Game model of the hidden-picture game; its stages come from GizliResimXmlParser.
    /// </summary>
    public class GizliResimDm : GameBaseDm<GizliResimDm, GizliResimStageModel>
    {
    }
}
