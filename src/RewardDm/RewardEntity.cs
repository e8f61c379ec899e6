/*
 * Reward record for a single item. It holds coin counts per coin type, a score, a maximum score
 * and a star count. A coin type that was never added reads as zero. Coins and score accumulate,
 * and the star count only ever rises.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UniRx;

namespace RewardDm
{
    [Serializable]
    public class RewardEntity
    {
        public int id;
        public Dictionary<CoinType, int> coins;
        public string cgName;
        public long maxScore;
        public long score;
        public int starCount;
        public RewardEntity()
        {
            coins = new Dictionary<CoinType, int>();
            score = 0;
            maxScore = 0;
            starCount = 0;
        }

        /// <summary>
        /// A missing key starts at 0, so AddCoin(Skill, 3) followed by AddCoin(Skill, 2) stores 5.
        /// A negative count lowers the total.
        /// </summary>
        public void AddCoin(CoinType coinType, int count)
        {
            int value = 0;
            coins.TryGetValue(coinType, out value);
            value += count;
            coins[coinType] = value;
        }

        /// <summary>
        /// Copies the id, the name and the coin counts. Coin types missing from source keep their
        /// current values, and score, maxScore and starCount are not changed.
        /// </summary>
        public void CopyValues(RewardEntity source)
        {
            id = source.id;
            cgName = source.cgName;
            foreach (var item in source.coins)
            {
                coins[item.Key] = item.Value;
            }
        }

        internal void AddScore(long addScore)
        {
            score += addScore;
        }

        public int GetCointCount(CoinType coinType)
        {
            int  value = 0;
            coins.TryGetValue(coinType, out value);
            return value;
        }

        public string GetCountCountText(CoinType coinType)
        {
            return GetCointCount(coinType).ToString();
        }
        /// <summary>
        /// Keeps the highest value seen: with 2 stars, SetStarCount(1) leaves 2, and
        /// SetStarCount(3) sets 3.
        /// </summary>
        public  void SetStarCount(int val)
        {
             if (val > starCount)
             {
                  starCount = val;
             }
        }
    }
}
