/*
 * Lays a red marker dot over the coloring page for each region in the stage model, naming them
 * point_0, point_1 and so on in list order.
 */
using Assets.Scripts.Common.Extensions.GameObjectExt;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Games.ColoringBook.CBModel;

namespace Assets.Scripts.Games.ColoringBook
{
    public class ColoringBookCorrectionHelper : MonoBehaviour
    {
        RectTransform rect;

        void Start()
        {

        }

        public void Init(ColoringBookPlaySection coloringBookPlaySection, ColoringBookStageModel model)
        {
            // Zero pivot, anchors and position pin this rect to the parent's lower-left corner,
            // which is the origin the child points are offset from.
            rect = gameObject.GetOrCreate<RectTransform>();
            rect.pivot = Vector2.zero;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.zero;
            rect.localScale = Vector2.one;
            rect.anchoredPosition = Vector2.zero;

            var index = 0;

            foreach (var region in model.regionList)
            {
               var corPoint = gameObject.AddComponentAsChild<ColoringBookCorrectionPointView>($"point_{index}");
                corPoint.InitView(region);
                index++;
            }
        }
    }
}
