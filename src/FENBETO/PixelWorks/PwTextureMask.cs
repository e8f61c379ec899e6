/*
 * Builds a new texture that keeps the target's pixel wherever the mask pixel has nonzero alpha,
 * and copies the fully transparent mask pixel everywhere else.
 */
using UnityEngine;

namespace  FENBETO.PixelWorks {

    public class PwTextureMask {
 
        static public Texture2D CreateMaskTexture(Texture2D target, Texture2D mask) {
            int width = target.width; 
            int height = target.height;
            var texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
            var maskPixels = mask.GetPixels();
            var len = maskPixels.Length;
            var desPixels = new Color[width*height];
            // Loops over the mask's pixels but derives x and y from the target's width, so the
            // mask is expected to match the target's size; e.g. width 4 and index 9 give x 1, y 2.
            for(var i = 0; i < len; i++) {
                var clr = maskPixels[i];
                if (clr.a != 0) {
                    var x = i % width;
                    var y = (i - x) / width;
                    // Calling GetPixel for each pixel needs a readable target texture.
                    var pix = target.GetPixel(x, y);
                    desPixels[i] = pix;
                }
                else {
                    desPixels[i] = clr;
                }
            }
            texture.SetPixels(desPixels);
            texture.Apply();
            return texture;
        }


    }
}
