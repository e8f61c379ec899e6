/*
 * Attached to a collectable object; its type decides how many points picking it up is worth.
 */
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using UnityEngine;

namespace Assets.Scripts.Games.BallBalance
{
    public class BallBalanceCollectables : MonoBehaviour
    {
        public enum CollectablesType
        {
            Red,
        }

        public CollectablesType type;

        /// <summary>
        /// Red is worth 200; any other type value, which can only come from a cast since Red is the
        /// only member, yields 10.
        /// </summary>
        public int GetPoint()
        {
            if (type == CollectablesType.Red)
            {
                return 200;
            }
            else
            {
                return 10;
            }
        }
    }
}
