/*
 * On Awake, stores this object's children in hierarchy order as the static path that BallStream
 * steers balls along by index.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Batarya
{
    public class WayPoint : MonoBehaviour
    {
        public static Transform[] points;

        void Awake() {
            points=new Transform[transform.childCount];
            for (int i = 0; i < points.Length; i++) {
                points[i] = transform.GetChild(i);
            }
        }
    }

}
