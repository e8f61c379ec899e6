/*
 * Fits a 1600×900 outer background, with a 1280×720 inner area at offset (177, 110), to the
 * current screen. All of these are multiplied by Screen.dpi/96. Resize recomputes only when the
 * width or height changed, and sets needLayoutUpdate for the caller to clear. It picks a uniform
 * scale and centers the scaled outer rect. GetFrontCameraViewPort then turns the scaled inner
 * rect's placement into normalized viewport coordinates.
 */
using UnityEngine;

namespace Assets.Scripts.App.Comp.AlcUI.UILayout.DeskopLayout
{
    public class BgSizeModel
    {
        //loginbg size 1280 x 720
        //outer bg size 1600 x 900 
        public Rect innerRect;
        public Rect outerRect;

        public Rect innerResRect;
        public Rect outerResRect;

        public float dpiScale;

        public float scale;

        public bool needLayoutUpdate;

        private int prevScreenWidth;
        int prevScreenHeight;
        public BgSizeModel()
        {
            float left = 177, top = 110, innerW = 1280, innerH = 720;

            dpiScale = Screen.dpi / 96f;
            innerRect = new Rect(left * dpiScale, top * dpiScale, innerW * dpiScale, innerH * dpiScale);
            outerRect = new Rect(0, 0, 1600 * dpiScale, 900 * dpiScale);

            // The previous sizes start at 0, so this first call computes all rects and sets
            // needLayoutUpdate.
            Resize();
        }

        public void Resize()
        {
            if (prevScreenWidth != Screen.width)
            {
                needLayoutUpdate = true;

            }
            else if (prevScreenHeight != Screen.height)
            {
                needLayoutUpdate = true;
            }
            else return;

            prevScreenWidth = Screen.width;
            prevScreenHeight = Screen.height;
            // A screen wider than the DPI-scaled outer width keeps scale 1, whatever its height.
            if (IsLargeDeskopBg())
            {
                scale = 1f;
            }
            else
            {

                float wscale = Screen.width / (float)outerRect.width;
                float hscale = Screen.height / (float)outerRect.height;


                // The smaller factor wins so the whole outer rect fits. With dpiScale 1, a
                // 1280×900 screen gives wscale 0.8 and hscale 1.0, so scale is 0.8.
                if (wscale > hscale)
                {
                    scale = hscale;
                }
                else
                {
                    scale = wscale;
                }

            }
            innerResRect = ScaleRect(innerRect, scale);
            outerResRect = ScaleRect(outerRect, scale);
            // Centers the scaled outer rect. In the 0.8 example it is 1280×720, so x becomes 0 and
            // y becomes 90.
            outerResRect.x = (Screen.width - outerResRect.width) / 2f;
            outerResRect.y = (Screen.height - outerResRect.height) / 2f;
        }

        public Rect GetFrontCameraViewPort()
        {
            float normalizedW = innerResRect.width / Screen.width;
            float normalizedH = innerResRect.height / Screen.height;

            // The scaled inner x and y are offsets inside the outer rect. In the 0.8 example,
            // inner is (141.6, 88, 1024, 576). That gives sx 141.6 and sy 178, and a viewport of
            // about (0.111, 0.198, 0.8, 0.64).
            float sx = outerResRect.x + innerResRect.x;
            float sy = outerResRect.y + innerResRect.y;

            float nx = sx / Screen.width;
            float ny = sy / Screen.height;

            return new Rect(nx, ny, normalizedW, normalizedH);
        }


        public bool IsLargeDeskopBg()
        {
            if (Screen.width > outerRect.width)
            {
                return true;
            }

            return false;
        }

        public bool IsDeskop()
        {
            if (SystemInfo.deviceType == DeviceType.Desktop)
            {
                return true;
            }

            return false;
        }

        public float RelSceneWidth()
        {
           // Converts screen size back to 96-dpi units; for example, 1920 at dpiScale 2 gives 960.
           return Screen.width/dpiScale;
        }
        public float RelSceneHeight()
        {
           return Screen.height/dpiScale;
        }

        public Rect ScaleRect(Rect source, float scaleVal)
        {
            return new Rect(source.x * scaleVal, source.y * scaleVal, source.width * scaleVal, source.height * scaleVal);
        }
    }
}
