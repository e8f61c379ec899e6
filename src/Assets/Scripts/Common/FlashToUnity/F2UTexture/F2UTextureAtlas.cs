/*
 * Gives access to a texture atlas held in a bundle. The constructor loads and parses the named XML
 * description, and mainTexture loads the atlas image on first use and keeps it. GetSubTexture
 * copies one named frame out with a one-pixel margin, and GetSprite wraps that copy as a Sprite
 * with a centred pivot. Dispose drops the bundle reference and the frame list, after which frame
 * lookups no longer work.
 */
using App.EvneMex;
using Assets.Scripts.Common.FlashToUnity.F2UTexture.F2UTAUtils;
using FENBETO.PixelWorks;
using System;
using UnityEngine;

namespace Assets.Scripts.Common.FlashToUnity.F2UTexture
{
    public class F2UTextureAtlas:IDisposable
    {
        private string xmlName;
        private BundleResDm bundleDm;
        public F2UTextureDm dm{ get;private set;}

        private Texture2D _mainTexture;

        public  F2UTextureAtlas(string xmlName, BundleResDm bundleDm)
        {
            this.xmlName = xmlName;
            this.bundleDm = bundleDm;
            TextAsset textAsset = bundleDm.LoadAsset<TextAsset>(xmlName);

            if (textAsset == null)
                Debug.LogError(xmlName + " bulunamadı");
            this.dm = new F2UTextureDm(textAsset.text);
        }

        public Texture2D mainTexture
        {
            get
            {
                // Loaded once and reused; Unity's null check also reloads it if the texture has
                // been destroyed.
                if (_mainTexture == null)
                {
                    this.CheckTextureReadWriteEnable(this.dm.image);
                    Sprite mainSp = bundleDm.LoadAsset<Sprite>(this.dm.image);
                    this._mainTexture = mainSp.texture;
                }

                return _mainTexture;
            }
        }

        void CheckTextureReadWriteEnable(string imageName)
        {
        }
        

        public Texture2D GetSubTexture(string subName)
        {
            F2UTextureFrame subTex = dm.GetFrame(subName);
            if (subTex == null)
                Debug.LogError(subName+ "  adında sub texture bulunamadı   :  "+this.xmlName); 

            float border = 2;
            float halfBorder = border / 2;

            Texture2D tex = this.mainTexture;
            // Math.Round rounds halves to even, so a resized value of 10.5 becomes 10 and 11.5
            // becomes 12.
            var _width = Math.Round(subTex.width)+ border;
            var _height = Math.Round(subTex.height) + border;
            var _x = Math.Round(subTex.x)- halfBorder;
            var _y = Math.Round(subTex.y) ;
            // Converts the frame's top-origin y to Unity's bottom origin, margin included. On a
            // 256-high texture, y 20 with height 40 gives a padded height of 42 and row 256 - 42 -
            // 20 + 1 = 195, so rows 195 to 236 cover the frame's rows 196 to 235 plus one row on
            // each side.
            var _flippedY = tex.height-_height- _y + halfBorder;
            
            // For example, on a 256-wide texture a frame at x 226 with width 30 gives ix 225 and
            // iw 32, which ends at 257, so the first edge check changes them to ix 226 and iw 30.
            int ix = (int) (_x);
            int iy = (int) (_flippedY);
            int iw = (int) (_width);
            int ih = (int) (_height);
            // When the padded rect spills past an edge, the padding is dropped on that axis and
            // the origin moves in by one, to the unpadded corner.
            if (ix + iw > tex.width)
            {
                iw = iw - (int)border;
                ix = ix + (int)halfBorder;
            }
            // A rect starting before the first column or row loses the part outside the texture.
            if (ix < 0)
            {
                iw += ix;
                ix = 0;
            }

            if (iy + ih > tex.height)
            {
                ih = ih - (int)border;
                iy =  iy + (int)halfBorder;
            }
            if (iy < 0)
            {
                ih += iy;
                iy = 0;
            }
            return PwTextureCropper.GetSubTexure(tex, ix, iy, iw, ih);
        }

        public Sprite GetSprite(string subName)
        {
            var tex = GetSubTexture(subName);

            // The sprite spans the whole cropped texture, with a centre pivot and Sprite.Create's
            // default pixels-per-unit.
            return Sprite.Create(tex, new UnityEngine.Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

        }

        public void Dispose()
        {
            bundleDm = null;
            this.dm.Destroy();
        }
    }
}
