using UnityEngine;

namespace Assets.Scripts.Games.CaveRun.gameModel
{
    /// <summary>
    /// Two groupings of character states: states in which the character is moving under control,
    /// and states caused by hitting a hazard. Idle and Fall belong to neither.
    /// </summary>
    public static class CaveRunDmExt
    {
        public static bool IsJumpOrRun(this CaveRunCharState st)
        {
            switch (st)
            {
                case CaveRunCharState.Run:
                case CaveRunCharState.RunFast:
                case CaveRunCharState.Jump:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True only for the three hit states. Run, Jump, Fall and Idle all return false.
        /// </summary>
        public static bool IsHitAny(this CaveRunCharState st)
        {
            if (st == CaveRunCharState.HitCommon || st == CaveRunCharState.HitFire || st == CaveRunCharState.HitIce ) return true;
            return false;
        }
    }
}
