using Assets.Scripts.Common.DataStore;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Net;
using Assets.Scripts.Mdl;
using Assets.Scripts.Mdl.RewardDm;
using Game.MbProcedure;
using UniRx;
using UnityEngine;

namespace RewardDm
{
    /// <summary>
    /// Holds no state, and its constructor does nothing.
    /// </summary>
    public class CoinsInfoModel
    {       
        public CoinsInfoModel()
        { }
    }
}
