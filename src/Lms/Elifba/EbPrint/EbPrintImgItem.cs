/*
 * Loads a sprite by the model's file name and shows it. The item's height is set so the image
 * keeps its aspect ratio at the given width. Example: an 800×1200 texture at width 400 gets height
 * 400 × 1200/800 = 600. A missing sprite is logged and the size is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lms.Elifba.EbPrint
{
    public class EbPrintImgItem : MonoBehaviour
    {
        public Image img;
        public EbPrintItemVM model { get; private set; }
        void Start()
        {
        }


        public void InitView(EbPrintItemVM model, float parentWidth)
        {
            this.model = model;
            Sprite sprite = EbAssetProvider.current.LoadContentAsset<Sprite>(model.fileName);
            if (sprite == null)
            {
                Debug.LogError(model.fileName + " adlı sprite bulunamadı");
                return;
            }
          
            img.sprite = sprite;
         
            // The sprite is present here; a missing one returns early above.
            var w = sprite.texture.width;
            var h = sprite.texture.height;
            var hNew = (float)((float)parentWidth) * ((float)h / (float)w);
           
            var rt = transform as RectTransform;
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, hNew);
        }
    }
}
