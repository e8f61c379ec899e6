/*
 * Fits the target sprite, taken at 1.46 times its size, into the camera width minus margins of
 * 100/640 on the left and 97/640 on the right. A target wider than that span zooms the camera out
 * by the ratio and centers this object on the span. A target exactly as wide aligns this object to
 * the right viewport edge, and a narrower one changes nothing. All of this runs once in Start.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Saklambac
{
    public class SaklambacPlayRect : MonoBehaviour
    {
        public Camera cam;
        public SpriteRenderer target;

        public static float saklambacGameScale = 1;

        private void Start()
        {
            Vector3 rightTopWorldPoint = cam.ViewportToWorldPoint(new Vector3(1, 1, 0));

            // Margins are fractions of the viewport width: 100/640 ≈ 0.156 and 97/640 ≈ 0.152
            // leave about 0.692 of the view for the target.
            float leftOffsetPercent = 100f / 640;
            float rightOffsetPercent = 97f / 640;
            Vector3 leftEdgeWorldPoint = cam.ViewportToWorldPoint(new Vector3(leftOffsetPercent, 0, 0));
            Vector3 rightEdgeWorldPoint = cam.ViewportToWorldPoint(new Vector3(rightOffsetPercent, 0, 0));
            float maxWidth = (1 - leftOffsetPercent - rightOffsetPercent) * rightTopWorldPoint.x * 2;

            // A zero sprite width falls back to 8 world units so the comparison below still has a
            // value.
            float targetWidth = target.size.x * 1.46f;

            if (targetWidth == 0)
            {
                targetWidth = 8;
            }

            Debug.Log("target width : " + targetWidth + "  " + maxWidth);
            if (targetWidth >= maxWidth)
            {

                int extraOffsetEachSide = 0;
                float newWidh = rightTopWorldPoint.x * 2 * (1 - leftOffsetPercent - rightOffsetPercent) - 2 * extraOffsetEachSide;
                Debug.Log("new widh " + newWidh);

                if (targetWidth > newWidh)
                {
                    // Example: a newWidh of 6 and a targetWidth of 8 give a scale of 0.75, so the
                    // orthographic size grows by 1/0.75 ≈ 1.33 and the view zooms out.
                    float scale = newWidh / targetWidth;
                    float kat = 1 / scale;
                    float orto = cam.orthographicSize * kat;
                    cam.orthographicSize = orto;

                    ///pozisyom 
                    Vector3 targetPos = this.transform.position;

                    // Uses edge points measured before the orthographic size changed.
                    targetPos.x = leftEdgeWorldPoint.x + extraOffsetEachSide + newWidh / 2;
                    this.transform.position = targetPos;



                }
                else
                {
                    Debug.Log("taşma var");

                    Vector3 targetPos = this.transform.position;
                    // Reached only when targetWidth equals the span exactly; places this object
                    // half the target width inside the right viewport edge.
                    targetPos.x = rightTopWorldPoint.x - extraOffsetEachSide - targetWidth / 2;
                    this.transform.position = targetPos;

                }

            }
        }
    }
}
