/*
 * Builds colours with a changed alpha; Color is a struct, so both methods return modified copies
 * and leave the caller's value untouched.
 */
using UnityEngine;

namespace Assets.Scripts.Common.Utils
{
    public static class RallarexColor
    {
        public static Color AlphaBlack(float alpha)
        {
            var color = Color.black;
            color.a = alpha;
            return color;
        }

        public static Color SetAlpha(this Color color, float alpha)
        {
            var newColor = color;
            newColor.a = alpha;
            return newColor;
        }
        
    }
}
