/*
 * Scales the content holder uniformly so it fits inside the canvas on small or low-resolution PC
 * displays. It runs once in Start and again on each resolution event from SizeChangeHandler, and
 * it unregisters in OnDestroy.
 */
using Assets.Scripts.Common.CommonComps.MiscComps;
using UnityEngine;
using Assets.Scripts.Mdl.Media.Video.VideoUI;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI
{
public class MimetoPcContentRect : MonoBehaviour
{
    public RectTransform canvasRect;
    public RectTransform holderRect;
    public const int PREFERRED_WIDTH = 1600;
    public const int PREFERRED_HEIGHT = 900;
    
    // Start is called before the first frame update
    void Start()
    {
        var systemWidth = Display.main.systemWidth;
        var systemHeight = Display.main.systemHeight;
        SizeChangeHandler.RegisterResolutionEvent(OnResolutionChange);
        OnResolutionChange(Vector2.zero);
    }

    /// <summary>
    /// The size argument is not used; every size is read from the rects and from Screen.
    /// </summary>
    void OnResolutionChange(Vector2 size)
    {
        var cWidth = canvasRect.rect.width;
        var cHeight = canvasRect.rect.height;

        var pWidth = holderRect.rect.width;
        var pHeight = holderRect.rect.height;
        
        var sWidth = Screen.width;
        var sHeight = Screen.height;

        var standardDpi = 96;

        // Pixels are converted to 96-dpi units, so 2560 px at 192 dpi gives 1280, which is below
        // 1600. If Screen.dpi is 0, the float division gives infinity and only the rect checks can
        // trigger scaling.
        var cms = sWidth / Screen.dpi * standardDpi;
        var cmh = sHeight / Screen.dpi * standardDpi;
        
        if (
            cms < PREFERRED_WIDTH  || 
            cmh < PREFERRED_HEIGHT ||
            pWidth > cWidth || 
            pHeight > cHeight
            )
        {
            var widthRatio = cWidth / pWidth;
            var heightRatio = cHeight / pHeight;

            var scaleX = 1f;
            
            // The smaller ratio is used so both sides fit: a canvas of 1600×800 and a holder of
            // 1600×900 give ratios 1 and 0.889, so the scale is 0.889.
            if (heightRatio > widthRatio)
            {
                scaleX = widthRatio;
            }
            else
            {
                scaleX = heightRatio;
            }

            holderRect.localScale = new Vector3(scaleX, scaleX, scaleX);
            
            return;
        }

        holderRect.localScale = new Vector3(1, 1, 1);
    }


    void OnDestroy()
    {
        SizeChangeHandler.UnregisterResolutionEvent(OnResolutionChange);
    }
    
    
}
}
