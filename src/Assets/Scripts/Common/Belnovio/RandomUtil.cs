/*
 * Random helpers on Unity's generator: a coin flip, a one-in-three chance, a random list item and
 * an in-place shuffle.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Common.Belnovio
{
    public static class RandomUtil
    {
        public static bool NextBool()
        {
            // The integer Range excludes its max, so this picks 0 or 1 and returns true half the
            // time.
            return UnityEngine.Random.Range(0, 2) == 0;
        }

        public static bool NextOneThird()
        {
            return UnityEngine.Random.Range(0, 3) == 0;
        }

        public static T NextItem<T>(List<T> list)
        {
            // An empty list throws here, because Range(0, 0) returns 0 and index 0 does not exist.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Shuffles the list in place.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                // Fisher–Yates step: j runs from 0 to i inclusive, so an item may stay where it
                // is.
                int j = UnityEngine.Random.Range(0, i + 1);
                var tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}
