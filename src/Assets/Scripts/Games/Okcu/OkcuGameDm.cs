using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.GameXml;
using UnityEngine;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using App.Dm;
using App.EvneMex;

namespace Assets.Scripts.Games.Okcu
{
    /// <summary>
    /// <para>Oyun verisi data yapısı</para>
    /// </summary>
    public class OkcuGameDm : GameBaseDm<OkcuGameDm,OkcuGameStageDm>
    {




    }
}
