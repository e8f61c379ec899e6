/*
 * Constrains a RectTransform's width to the range minWidth to maxWidth, in DPI-adjusted units. It
 * keeps the rect horizontally centered by recomputing its x anchors on start and after every
 * screen width change. The starting anchors fix the preferred fraction of screen width, and the
 * starting offsets are restored whenever the clamped width fits.
 */
using UnityEngine;

namespace Assets.Scripts.App.Comp.AlcUI.UILayout
{
    public class WidthConstrainLayoutComp : MonoBehaviour
    {
        public float maxWidth = 240;
        public float minWidth = 220;
        float dpiScale = 1f;

        float preferedWidthRatio = 1f;

        public Camera cam;
        private int prevScreenWidth;

        // Use this for initialization
        void Start()
        {

        }
        private Vector2 startMax;
        private Vector2 startMin;

        private Vector2 startOffsetMin;
        private Vector2 startOffsetMax;
        RectTransform rectComp;
        private void Awake()
        {
            dpiScale = Screen.dpi / 96f;
            rectComp = this.GetComponent<RectTransform>();

            startMax = rectComp.anchorMax;
            startMin = rectComp.anchorMin;
            startOffsetMax = rectComp.offsetMax;
            startOffsetMin = rectComp.offsetMin;

            // Fraction left after the margins outside the starting anchors. Anchors at 0.25 and
            // 0.75 give 0.5.
            preferedWidthRatio = 1f - (startMin.x + (1f - startMax.x));
            prevScreenWidth = ResX;
            CheckLayoutSize();
        }

        // Update is called once per frame
        void Update()
        {
            if (prevScreenWidth != Screen.width)
            {
                Debug.Log("degisim " + transform.position);

                prevScreenWidth = Screen.width;
                CheckLayoutSize();
            }
        }

        void CheckLayoutSize()
        {
            float screenW = RealResX;
            // Example: a 400-unit screen with fraction 0.5 gives w 200, raised to minWidth 220.
            // The anchor ratio is (400 - 220) / 400 / 2 = 0.225, so the anchors run from 0.225 to
            // 0.775.
            float w = screenW * preferedWidthRatio;
            float calculatedWidth = w;
            if (w > maxWidth)
            {
                calculatedWidth = maxWidth;
            }
            else if (w < minWidth)
            {
                calculatedWidth = minWidth;
            }
            // Only possible when minWidth is larger than the screen. The rect then fills the
            // width, with zero horizontal offsets, and the anchors become 0 to 1.
            if (calculatedWidth > screenW)
            {

                calculatedWidth = screenW;

                var asd = rectComp.offsetMin;

                asd.x = 0;
                rectComp.offsetMin = asd;
                var asd2 = rectComp.offsetMax;
                asd2.x = 0;
                rectComp.offsetMax = asd2;
            }
            else
            {
                rectComp.offsetMin = startOffsetMin;
                rectComp.offsetMax = startOffsetMax;
            }
            // The same on both sides, which keeps the rect centered. Vertical anchors keep the
            // values saved in Awake.
            float ratio = ((screenW - calculatedWidth) / screenW) / 2f;
            Debug.Log(calculatedWidth + " : ___________Anchor set islemi basliyor____________________" + ratio);
            rectComp.anchorMax = new Vector2(1f - ratio, startMax.y);
            rectComp.anchorMin = new Vector2(ratio, startMin.y);
        }

        public int ResX
        {
            get
            {
                return Screen.width;
            }
        }
        public int RealResX
        {
            get
            {
                // Falls back to raw pixels when dpiScale is 0, and otherwise rounds to the nearest
                // unit. For example, 1080 pixels at scale 2.0 gives 540.
                return dpiScale > 0f ? Mathf.RoundToInt(Screen.width / dpiScale) : Screen.width;
            }
        }
        public int ResY
        {
            get
            {
                return Screen.height;
            }
        }
    }
}
