/*
 * Holds a list of reward entities and sums one coin type across all of them.
 */
using System.Collections.Generic;
using Assets.Scripts.Common.Belnovio;

namespace RewardDm 
{
    public class RewardEntityGroup  
    {
        public List<RewardEntity> entityList;
        
        public RewardEntityGroup() : base()
        {
            entityList=new List<RewardEntity>();
        }

        /// <summary>
        /// Entities lacking the coin type add zero, so an empty list gives 0.
        /// </summary>
        public int GetTotalCoinCount(CoinType coinType)
        {
            var res = 0;
            foreach(var e in entityList)
            {
                res += e.GetCointCount(coinType);
            }
            return res;
        }
    }
}
