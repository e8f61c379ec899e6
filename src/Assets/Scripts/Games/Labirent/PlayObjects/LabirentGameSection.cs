/*
 * On start, keeps the maze section inside the camera's right edge. If the target sprite is wider
 * than the available width, it is scaled down and the scale is stored in the static
 * labirentGameScale. Otherwise the section is only shifted left.
 */
using Assets.Scripts.Common.Utils;
using UnityEngine;

namespace Assets.Scripts.Games.Labirent.PlayObjects
{
    public class LabirentGameSection : MonoBehaviour
    {
        public SpriteRenderer target;
        public Camera cam;
        public static float labirentGameScale = 1;
        void Start()
        {
            var orto = cam.ViewportToWorldPoint(new Vector3(1, 1, 0));
            var targetSize = target.size.x;
            if (transform.position.x + targetSize / 2 > orto.x)
            {
                var padding = .25f;



                var padd2 = 0.1484375f;


                // Available width is the full view width minus a padd2 fraction, minus padding on
                // both sides. For example, with orto.x = 5 this gives 10 × 0.8515625 − 0.5 =
                // 8.015625.
                var gameSectionSizeX = orto.x * 2 * (1 - padd2) - 2 * padding;

                if (targetSize > gameSectionSizeX)
                {
                    var sc = gameSectionSizeX / targetSize;
                    transform.localScale = new Vector3(sc, sc, sc);
                    var newPos = transform.position;
                    // Centers the section half the available width to the left of orto.x −
                    // padding.
                    newPos.x = orto.x - padding - gameSectionSizeX / 2;
                    transform.position = newPos;
                    // This static value is set only in this branch, so when no scaling happens it
                    // keeps its previous value (initially 1).
                    labirentGameScale = sc;
                }
                else
                {
                    Debug.Log("taşma var");
                    var newPos = transform.position;
                    newPos.x = orto.x - padding - targetSize / 2;
                    transform.position = newPos;
                }
            }
        }
    }
}
