/*
 * Game group settings filled by the base Parse through reflection; published starts true unless a
 * prop sets it.
 */
using App.Dm;
using Assets.Scripts.Common.Extensions;
using UnityEngine;

namespace App.EvneMex
{
    public class GameParams : GroupParamsBase
    {
        public bool published { get; set; } = true;
        public string startScene { get; set; }

        public GameParams()
        {
        }
    }
}
