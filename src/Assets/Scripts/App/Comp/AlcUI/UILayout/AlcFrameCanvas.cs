/*
 * Finds the child named FramePanel in Awake, overwriting any inspector value, and records the DPI
 * scale and screen width. Update reruns CheckLayoutSize whenever the width changes; height changes
 * are not tracked. CheckLayoutSize divides the DPI-adjusted width by definedPanelWidth.
 */
using Assets.Scripts.App.Comp.AlcUI.UILayout.DeskopLayout;
using Unity.Linq;
using UnityEngine;

namespace Assets.Scripts.App.Comp.AlcUI.UILayout
{
    public class AlcFrameCanvas : MonoBehaviour
    {
        public GameObject framePanel;
        float dpiScale = 1f;
        private float definedPanelWidth = 1600f;
        private float definedPanelHeight = 900f;
        private int prevScreenWidth;

        void Awake()
        {
            // Screen.dpi of 96 gives a scale of 1. Unity reports 0 dpi when it is unknown, which
            // gives 0 here.
            dpiScale = Screen.dpi / 96f;
            framePanel = this.gameObject.Child("FramePanel");
            Debug.Log(framePanel);
            var panelTransform = framePanel.transform.GetComponent<RectTransform>();
            var sw = Screen.width;
            var safeArea = Screen.safeArea;

            Debug.Log("sw : " + sw);
            Debug.Log("dpiscale : " + dpiScale);

            prevScreenWidth = Screen.width;
            CheckLayoutSize();
        }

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
                // dpiScale is truncated to an int and kept at least 1, which also avoids dividing
                // by zero. For example, 1.5 gives 1, so the width is unchanged, and 2.7 gives 2,
                // so 1920 becomes 960.
                return Screen.width / Mathf.Max(1, (int)dpiScale);
            }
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
            var res = screenW / definedPanelWidth;
        }
    }
}
