/*
 * Cuts one animation frame out of a texture atlas and wraps the result as a sprite. The cut is
 * either the region alone or the region padded into a transparent texture of the full frame size.
 * Region y is counted from the atlas top, so each method flips it with source.height - y - height
 * into Unity's bottom-up pixel rows, and frame offsets are used by absolute value. When
 * useGraphicsCopyTextue is set and the device supports it, copies run on the GPU through
 * Graphics.CopyTexture in the source format. Otherwise pixels go through GetPixels and SetPixels
 * into RGBA32 textures, which needs a readable source.
 */
using System;
using Assets.Scripts.Common.FlashToUnity.F2UDm;
using UnityEngine;

namespace Assets.Scripts.Common.FlashToUnity.F2UAnimComps
{
    public class F2UTextureCropper
    {
        /// <summary>
        /// Static, so it switches the copy path for every caller at once.
        /// </summary>
        public static bool useGraphicsCopyTextue;

        public static Sprite CropAsSprite(Texture2D source, F2UFrame frame)
        {
            Texture2D croppedTexture = Crop(source, frame);
            // The floored frame size matches the texture size Crop builds by integer truncation,
            // so the centre-pivot sprite covers the whole padded texture.
            var w = Mathf.Floor(frame.frameWidth);
            var h = Mathf.Floor(frame.frameHeight);
            return Sprite.Create(croppedTexture, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        }

        public static Sprite CropAsSprite_test(Texture2D source, F2UFrame frame)
        {
            Texture2D croppedTexture = CropReg(source, frame);

            var w = Mathf.Floor(frame.frameWidth);
            var h = Mathf.Floor(frame.frameHeight);

            return Sprite.Create(croppedTexture, new Rect(0, 0, croppedTexture.width, croppedTexture.height * 1.1f), new Vector2(0.5f, 0.5f) , 100f );
        }

        public static Sprite CropRegAsSprite(Texture2D source, F2UFrame frame)
        {
            Texture2D croppedTexture = CropReg(source, frame);
            // The sprite covers only the region and is centred on it, so any frame offset has to
            // be applied by moving the renderer.
            int w = frame.region.width;
            int h = frame.region.height;
           
            return Sprite.Create(croppedTexture, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Keeps only the region's pixels; the pivot is the full frame's centre as seen from the
        /// region, so the sprite draws at the region's place in the frame.
        /// </summary>
        public static Sprite CropAsGapSprite(Texture2D source,F2UFrame frame)
        {
            F2URegion reg = frame.region;
            Color[] pixels = source.GetPixels(reg.x, source.height - reg.y - reg.height, reg.width, reg.height);

            var croppedTexture = new Texture2D(reg.width, reg.height, TextureFormat.RGBA32, false);
            croppedTexture.filterMode = FilterMode.Point;
            croppedTexture.wrapMode = TextureWrapMode.Clamp;
            croppedTexture.SetPixels(pixels);
            croppedTexture.Apply();

            float h = frame.frameHeight;
            float y = frame.frameY;

            int regH = frame.region.height;

            y = Math.Abs(y);

            // Example: a 100x80 frame at frameX -10, frameY -5 with a 40x30 region. y becomes 80 -
            // 5 - 30 = 45, the region's bottom row in the frame. Pivot x is (50 - 10) / 40 = 1.0
            // and pivot y is (40 - 45) / 30, about -0.17.
            y = h -y - regH;

            return Sprite.Create(croppedTexture,
                new Rect(0,
                         0,   
                         reg.width,
                         regH),
                new Vector2((frame.frameWidth / 2 - Math.Abs(frame.frameX)) / reg.width, (h / 2 - y) / regH));
        }
    
        public static Texture2D Crop(Texture2D source, F2UFrame frame)
        {
            F2URegion reg = frame.region;

            int regionX = reg.x;
            int regionY = reg.y;
            int regionWidth = reg.width;
            int regionHeight = reg.height;

            int frameWidth = (int)(frame.frameWidth);
            int frameHeight = (int)(frame.frameHeight);

            int frameX = (int)frame.frameX;
            int frameY = (int)frame.frameY;

            frameX = Math.Abs(frameX);
            frameY = Math.Abs(frameY);

            // Destination row of the region inside the frame texture: an 80-high frame, frameY -5
            // and a 60-high region give 80 - 5 - 60 = 15.
            frameY = frameHeight - frameY - regionHeight;
            // Atlas rows flip the same way: with a 512-high source, region y 10 and height 100,
            // the copy starts at row 402.
            regionY = source.height - regionY - regionHeight;

            // A negative value means the region runs past the source height. It is only logged,
            // and copying continues.
            if (regionY < 0)
            {
                Debug.LogError("hata " + regionY + " " + regionHeight);
            }

            int numColors = frameWidth * frameHeight;

            if (useGraphicsCopyTextue && SystemInfo.copyTextureSupport != CopyTextureSupport.None)
            {
                Texture2D newTexture = new Texture2D((int)frame.frameWidth, (int)frame.frameHeight, source.format, false);
                newTexture.filterMode = FilterMode.Point;
                newTexture.wrapMode = TextureWrapMode.Clamp;

                // A new Color array is all (0,0,0,0), so the padding outside the region is
                // transparent.
                var clearColors = new Color[numColors];
                newTexture.SetPixels(clearColors);
                newTexture.Apply();

                // Copies the region to (frameX, frameY) in the new texture. CopyTexture needs
                // compatible formats, so the destination uses source.format.
                Graphics.CopyTexture(source, 0, 0, regionX, regionY, regionWidth, regionHeight, newTexture, 0, 0, frameX, frameY);
                return newTexture;
            }
            else
            {
                Color[] pixels = source.GetPixels(regionX, regionY, regionWidth, regionHeight);

                var color = Color.clear;
                var clearColors = new Color[numColors];

                for (int i = 0; i < numColors; i++)
                {
                    clearColors[i] = color;
                }

                var croppedTexture = new Texture2D((int)frame.frameWidth, (int)frame.frameHeight, TextureFormat.RGBA32, false);
                croppedTexture.filterMode = FilterMode.Point;
                croppedTexture.wrapMode = TextureWrapMode.Clamp;

                // The full clear fill comes first, so only the region's rectangle is then
                // overwritten and the padding stays transparent.
                croppedTexture.SetPixels(clearColors);
                croppedTexture.SetPixels(frameX, frameY, regionWidth, regionHeight, pixels);
                croppedTexture.Apply();
                return croppedTexture;
            }
        }

        public static Texture2D CropReg(Texture2D source, F2UFrame frame)
        {
           
            F2URegion reg = frame.region;

            int x = reg.x;
            int y = reg.y;
            int w = reg.width;
            int h = reg.height;

            y = source.height - y - h;
         
            if (useGraphicsCopyTextue && SystemInfo.copyTextureSupport != CopyTextureSupport.None)
            {
                Texture2D newTexture = new Texture2D(w, h, source.format, false);
                newTexture.filterMode = FilterMode.Point;
                newTexture.wrapMode = TextureWrapMode.Clamp;

                Graphics.CopyTexture(source, 0, 0, x, y, w, h, newTexture, 0, 0, 0, 0);


                return newTexture;
            }
            
            Color[] pixels = null;
            pixels = source.GetPixels(x, y, w, h);

            var croppedTexture = new Texture2D(w, h, TextureFormat.RGBA32, false);
            croppedTexture.filterMode = FilterMode.Point;
            croppedTexture.wrapMode = TextureWrapMode.Clamp;

            croppedTexture.SetPixels(pixels);
            croppedTexture.Apply();
            return croppedTexture;
            
        }
    }
}
