/*
 * Declares an empty class that has only a parameterless constructor.
 */
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Mdl;
using UniRx;
using UnityEngine;

namespace RewardDm
{
    public class CoinsInfoModel
    {       
        public CoinsInfoModel()
        { }
    }
}
