/*
 * Reports a maximum coin count for an LMS chapter; as written, the count stays zero for any
 * chapter passed in.
 */
using Lms.Dm;
using UnityEngine;

namespace Assets.Scripts.Mdl.Reward.RewardDm
{
    public class LmsRegDmProvider 
    {
        public int GetMaxGainCoinCount(LmsContentChapter chapter)
        {
            var count = 0;
            
            return count;
        }
    }
}
