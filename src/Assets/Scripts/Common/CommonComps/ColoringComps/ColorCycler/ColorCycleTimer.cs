/*
 * Plain class with only an empty parameterless constructor and no state.
 */
using UnityEngine;

namespace Assets.Scripts.Common.CommonComps.ColoringComps.ColorCycler
{
    public class ColorCycleTimer
    {
        public ColorCycleTimer()
        {
        }
    }
}
