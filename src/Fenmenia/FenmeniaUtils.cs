/*
 * Static helpers that return the unit perpendicular of a 2D vector, turned counterclockwise by
 * NormalL and clockwise by NormalR.
 */
using UnityEngine;

namespace Fenmenia
{
    public class FenmeniaUtils : MonoBehaviour
    {
        public static Vector2 NormalL(Vector2 v) => new Vector2(-v.y,v.x).normalized;
        
        public static Vector2 NormalR(Vector2 v) => new Vector2(v.y,-v.x).normalized;
    }
}
