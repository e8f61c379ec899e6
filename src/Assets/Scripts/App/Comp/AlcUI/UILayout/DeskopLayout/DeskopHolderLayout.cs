/*
 * Keeps FramePanel at the largest size with the 1600:900 aspect ratio that fits the screen, capped
 * at 1600×900 times Screen.dpi/96. Awake locates FramePanel and the Canvas and runs the first
 * layout. Update reruns it when the width or height changes. InitFrameCanvas moves a content
 * object under FramePanel/ContentHolder and recalculates. The result is applied as the panel's
 * sizeDelta when resizeContent is set. Otherwise it becomes the Canvas scaleFactor, with the panel
 * left at its own size.
 */
using UnityEngine;
using Unity.Linq;

namespace Assets.Scripts.App.Comp.AlcUI.UILayout.DeskopLayout
{
    public class DeskopHolderLayout : MonoBehaviour
    {
        public GameObject framePanel;

        float dpiScale = 1f;
        private float definedPanelWidth = 1600f;
        private float definedPanelHeight = 900f;

        private int prevScreenWidth;
        private int prevScreenHeight;
        private RectTransform panelTransform;

        private float panelScale;
        private Canvas canvasRef;

        public bool resizeContent;
        void Awake()
        {
            dpiScale = Screen.dpi / 96f;
            // The aspect ratio, about 1.778, is taken before the DPI multiplication below, which
            // scales both sides equally and leaves it unchanged.
            panelScale = definedPanelWidth / definedPanelHeight;

            framePanel = this.gameObject.transform.Find("FramePanel").gameObject;
            canvasRef = this.GetComponent<Canvas>();
            Debug.Log(framePanel);
            panelTransform = framePanel.transform.GetComponent<RectTransform>();
            var sw = Screen.width;
            var safeArea = Screen.safeArea;
            // From here on, the defined size is in screen pixels. CheckLayoutSize caps against
            // these pixel values, so this must run before it.
            this.definedPanelWidth = definedPanelWidth * dpiScale;
            this.definedPanelHeight = definedPanelHeight * dpiScale;
            Debug.Log("sw : " + sw);
            Debug.Log("dpiscale : " + dpiScale);
            Debug.Log("panel width" + panelTransform.rect.width);

            prevScreenWidth = Screen.width;
            prevScreenHeight = Screen.height;
            CheckLayoutSize();
        }

        internal void InitFrameCanvas(GameObject contentObject)
        {
            Debug.Log("init ediliyor ... ");
            var holder = framePanel.transform.Find("ContentHolder");
            // worldPositionStays false keeps the content's local layout values relative to the
            // holder.
            contentObject.transform.SetParent(holder.transform, false);
            CheckLayoutSize();

        }

        // Start is called before the first frame update
        void Start()
        {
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
                return Screen.width / Mathf.Max(1, (int)dpiScale);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (prevScreenWidth != Screen.width || prevScreenHeight != Screen.height)
            {
                Debug.Log("degisim " + transform.position);

                prevScreenWidth = Screen.width;
                prevScreenHeight = Screen.height;
                CheckLayoutSize();
            }
        }

        void CheckLayoutSize()
        {
            float screenW = Screen.width;
            float screenH = Screen.height;
            float panelWidth = screenW;
            float panelHeight = definedPanelHeight;

            float pw = panelTransform.rect.width;
            float ph = panelTransform.rect.height;
            var res = screenW / definedPanelWidth;

            var currRatio = screenW / screenH;
            float calculatedWidth = screenW;
            float calculatedHeight = screenH;
            // A screen narrower than the panel ratio is width-limited. With dpiScale 1, a
            // 1280×1024 screen has ratio 1.25, so the width stays 1280 and the height becomes 720.
            if (currRatio < panelScale)
            {
                calculatedWidth = screenW;
                if (calculatedWidth > definedPanelWidth)
                {
                    calculatedWidth = definedPanelWidth;
                }
                calculatedHeight = calculatedWidth / panelScale;
            }
            else
            {
                // A wider screen is height-limited. A 2560×1080 screen, ratio about 2.37, caps the
                // height at 900 and gets width 1600.
                calculatedHeight = screenH;
                if (calculatedHeight > definedPanelHeight)
                {
                    calculatedHeight = definedPanelHeight;

                }
                calculatedWidth = calculatedHeight * panelScale;
            }

            if (resizeContent)
            {
                panelTransform.sizeDelta = new Vector2(calculatedWidth, calculatedHeight);
            }
            else
            {
                // Scales the whole canvas instead. A calculated width of 1280 against a defined
                // 1600 gives scaleFactor 0.8. canvasRef must be a Canvas on this object for this
                // path.
                var resScale = calculatedWidth / definedPanelWidth;
                canvasRef.scaleFactor = resScale;
                Debug.Log(resScale + " : panel width" + calculatedWidth + " ___   " + calculatedHeight);
            }
        }

    }
}
