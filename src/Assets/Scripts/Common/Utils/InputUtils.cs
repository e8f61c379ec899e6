/*
 * Returns the pointer position in screen pixels, preferring the mouse when one is present, then
 * the first touch, else (0,0).
 */
using UnityEngine;

namespace Assets.Scripts.Common.Utils
{
    public class InputUtils 
    {
        public static Vector2 InputPosition()
        {
            if (Input.mousePresent)
            {
                return Input.mousePosition;
            }
            
            if (Input.touchCount > 0)
            {
                return Input.touches[0].position;
            }
            return Vector2.zero;
        }

    }
}
