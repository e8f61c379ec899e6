/*
 * Builds UI images and textures from a PwPixelRegion over a source texture. GetPixels reads the
 * region's bounding box, makes pure white and opaque black pixels transparent and paints each
 * region point in the brush color. Create puts that result into a point-filtered RGBA32 texture.
 * CreateSprite wraps the texture, and CreateSubImage places it as a child Image at the region's
 * offset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENBETO.PixelWorks {
    public class PwTextureFactory {

        static public Image CreateSubImage(GameObject parent ,  Texture2D source, PwPixelRegion region) {
            var imgObj = Assets.Scripts.Common.Extensions.GameObjectExt.GameObjectExtensions.AddComponentAsChild<Image>(parent);
            var sprite = CreateSprite(source,region);
            imgObj.sprite = sprite;
            var rt = imgObj.transform as RectTransform;
            // A bottom-left pivot and anchors make anchoredPosition the region's minX, minY offset
            // from the parent's bottom-left corner, in parent units.
            rt.pivot = new Vector2(0, 0);
            rt.anchorMax = new Vector2(0, 0);
            rt.anchorMin = new Vector2(0, 0);
            rt.anchoredPosition = new Vector3(region.minX, region.minY);
            rt.sizeDelta = new Vector2( region.width, region.height);
            rt.localScale = new Vector3(1, 1, 1);
            return imgObj;
        }

        static public Sprite CreateSprite(Texture2D source , PwPixelRegion region) {
            var texture =  Create(source,region);
            return  Sprite.Create(texture, new Rect(0, 0, (int)texture.width, (int)texture.height), new Vector2(0.5f, 0.5f));
        }
        static public Texture2D Create(Texture2D source, PwPixelRegion region) {
            // InitBoundsDm runs before width and height are read here, and again inside GetPixels.
            region.InitBoundsDm();
            var tex = new Texture2D(region.width, region.height, TextureFormat.RGBA32, false);
            tex.filterMode = FilterMode.Point;
            tex.wrapMode = TextureWrapMode.Clamp;
            var pixels = GetPixels(source,region,region.brushColor);
            tex.SetPixels(pixels);
            tex.Apply();
            return tex;
        }
        static public Color[] GetPixels(Texture2D source, PwPixelRegion region,Color brushColor) {
            region.InitBoundsDm();
            var pixelsLen = region.width * region.height;
            var transparColor = Color.clear;
            var points = region.points;
            var pointsLen = points.Count;
            var pixels = source.GetPixels(region.minX, region.minY, region.width, region.height);
            for(int i = 0; i < pixelsLen; i++) {
                var pixel = pixels[i];
                // The comparisons are exact: only pixels that are exactly opaque white or opaque
                // black become transparent, and near-white antialiased pixels stay.
                if(pixel.r==1 && pixel.g == 1 && pixel.b == 1 && pixel.a == 1) {
                    pixels[i] = transparColor;
                }else if(pixel.r==0 && pixel.g == 0 && pixel.b == 0 && pixel.a == 1) {
                    pixels[i] = transparColor;
                }
            }
            for(int i = 0; i < pointsLen; i++) {
                var pnt = points[i];
                // Turns the point into a row-major index within the cropped block; e.g. minX 10,
                // minY 20, width 5 and point (12, 22) give (22-20)*5+2 = 12.
                var aa = pnt.x - region.minX;
                var qq = (pnt.y - region.minY) * region.width + aa;
                // Only the upper limit is checked, so points past the end of the block are
                // skipped.
                if (qq < pixelsLen) {
                    pixels[qq] = brushColor;
                }

            }
            return pixels;
        }
    }
}
