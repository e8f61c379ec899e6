using System;
using Assets.Scripts.App.Dm;
using Assets.Scripts.Common.CommonUI.UIComps;
using App.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.CommonUI.ResponsiveUI
{
    /// <summary>
    /// Scalling Cnavas with a reference resolution for Screens  - doesnt supoprt for mobile devices
    /// </summary>
    [DisallowMultipleComponent]
    public class PcCanvasScaler : MonoBehaviour
    {

        public bool useCurrentScreenResolution;

        /// <summary>                                             
        /// The reference resolution.
        /// </summary>
        /// <remarks>
        /// Used to calculate the scale factor.
        /// </remarks>
        public Vector2 referenceResolution = new Vector2(1920, 1080);
        /// <summary>
        /// Determines how the canvas scaler will match the reference resolution for the screen.
        /// </summary>
        [Range(0, 1)][Header("Match")]
        public float matchWidthOrHeight;

        /// <summary>
        /// How the UI should scale as the screen size changes.
        /// </summary>
        public CanvasScaler.ScreenMatchMode screenMatchMode { get; set; }

        /// <summary>
        /// How the UI should render to the canvases.
        /// </summary>

        public ScaleMode uiScaleMode { get; set; }

        void Awake()
        {
            // On mobile this component disables itself and the CanvasScaler keeps its own
            // settings.
            if (!AlcConfig.IsMobile())
            {

                CanvasScaler canvasScaler = GetComponent<CanvasScaler>();

                if (canvasScaler)
                {

                    if (useCurrentScreenResolution)
                    {
                        // Screen.currentResolution is the display's resolution, not the window's,
                        // so a window filling the display gets a scale of 1.
                        var resolution = Screen.currentResolution;
                        canvasScaler.referenceResolution = new Vector2(resolution.width, resolution.height);
                    }
                    else
                    {
                        canvasScaler.referenceResolution = referenceResolution;
                    }

                    canvasScaler.matchWidthOrHeight = matchWidthOrHeight;

                    var fenbetoCanvas = GetComponent<FenbetoCanvasRect>();

                    if (fenbetoCanvas)
                    {
                        // FenbetoCanvasRect caches a scale derived from these scaler values, so it
                        // must recompute after they change. Awake order between components on one
                        // object is not fixed.
                        fenbetoCanvas.UpdateScaleVal();
                    }

                    var rectTransform = GetComponent<RectTransform>();

                    if (rectTransform)
                    {
                        rectTransform.ForceUpdateRectTransforms();
                    }

                }
            }
            else
            {
                enabled = false;
            }
        }

        void Start()
        {

        }
    }
}
