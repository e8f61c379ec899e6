/*
 * Draws one 12 by 12 red square at a region's x and y: InitView stores the region, and Start,
 * which runs later, builds the rect and image from it.
 */
using Assets.Scripts.Common.Extensions.GameObjectExt;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Games.ColoringBook.CBModel;

namespace Assets.Scripts.Games.ColoringBook
{
    public class ColoringBookCorrectionPointView : MonoBehaviour
    {
        private CBMRegion region;
        RectTransform rect;
        Image img;


        public void InitView(CBMRegion region)
        {
            this.region = region;
        }

        void Start()
        {
            rect = gameObject.GetOrCreate<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.zero;
            rect.localScale = Vector2.one;
            rect.sizeDelta = new Vector2(12, 12);
            // Zero anchors make this an offset from the parent's lower-left corner. InitView must
            // already have set region, or this dereference fails.
            rect.anchoredPosition = new Vector2(region.x, region.y);

            img = gameObject.GetOrCreate<Image>();
            img.color = Color.red;
        }
    }
}
