/*
 * Static helpers that copy textures and cut rectangular regions out of them into new textures,
 * sprites or sprite renderers. GetSubTexure reads a pixel block into a new point-filtered, clamped
 * RGBA32 texture, and GetSubSprite and GetSubSpriteRenderer build on it. CloneTexure copies on the
 * GPU when the device supports it and otherwise reads pixels on the CPU.
 */
using System;
using UnityEngine;

namespace  FENBETO.PixelWorks {

    public class PwTextureCropper {

        static public Texture2D GetSubTexure(Texture2D source, int x, int y,int width, int height) {

            Color[] colors = null;
            // A rectangle outside the source is only logged here; the read below still runs.
            if (x + width > source.width || y + height > source.height) {
                Debug.LogWarning(x + " , " + y + " - (" + width + " , " + height + ")");
            }
            // Failures from GetPixels, such as a texture that is not marked readable, are logged
            // instead of thrown.
            try {
                colors = source.GetPixels(x, y, width, height);
            }
            catch (Exception ex) {
                Debug.LogWarning(x + " , " + y + " - (" + width + " , " + height + ")");
                Debug.LogWarning(ex.StackTrace);
                Debug.LogError(ex.Message);
            }
            var tex = new Texture2D(width, height, TextureFormat.RGBA32, false);
            // Point filtering and clamping keep cropped pixel edges sharp and stop sampling from
            // wrapping to the opposite edge.
            tex.filterMode = FilterMode.Point;
            tex.wrapMode = TextureWrapMode.Clamp;
            tex.SetPixels(colors);
            tex.Apply();
            return tex;
        }
        static public Sprite CloneSprite(Sprite source) {
            var tex = CloneTexure(source.texture);
            // The rect covers the whole cloned texture and the pivot is its center.
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
        static public Sprite CloneSprite(Texture2D source) {
            var tex = CloneTexure(source);
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
        static public Texture2D CloneTexure(Texture2D source) {
            int x = 0;
            int y = 0;
            int width = source.width;
            int height = source.height;
            Texture2D tex = null;
            // Graphics.CopyTexture copies on the GPU and keeps the source format. The fallback
            // reads pixels on the CPU, which needs a readable source, and stores them as ARGB32.
            if (SystemInfo.copyTextureSupport != CopyTextureSupport.None) {
                tex = new Texture2D(width, height, source.format, false);
                Graphics.CopyTexture(source, 0, 0, tex, 0, 0);
                Debug.Log("copy texture calisti ");
            }
            else {
                tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
                var colors = source.GetPixels(x, y, width, height);
                tex.SetPixels(colors);
                tex.Apply();
            }
            return tex;
        }

        static public Sprite GetSubSprite(Texture2D source, int x, int y, int width, int height, float pivotX = 0.5f, float pivotY = 0.5f) {
            // The sprite rect starts at 0,0 because the crop has already moved the region to the
            // new texture's origin.
            return Sprite.Create(GetSubTexure(source,x,y,width,height), new Rect(0, 0, width, height), new Vector2(pivotX, pivotY));
        }

        static public SpriteRenderer GetSubSpriteRenderer(Texture2D source, int x, int y, int width, int height,float pivotX=0.5f,float pivotY=0.5f) {
            var sprite=GetSubSprite(source,x,y,width,height, pivotX, pivotY);
            // Creates a new unparented GameObject in the active scene; the caller must place and
            // destroy it.
            var spG = new GameObject();
            SpriteRenderer spRedr= spG.AddComponent<SpriteRenderer>();
            spRedr.sprite = sprite;
            return spRedr;
        }
        static public Texture CreateOffsetTexture(Texture source, Rect rect) {
            // Returns a new blank RGBA32 texture sized from rect; the int cast truncates
            // fractions, so a width of 10.7 gives 10.
            return new Texture2D((int)rect.width, (int)rect.height,TextureFormat.RGBA32,false);
        }
    }
}
