/*
 * Pixel size of coloring images; the parser uses the height to flip region y values.
 */
namespace Assets.Scripts.Games.ColoringBook.CBModel
{
    public class ColoringBookConstants
    {
        public const int IMG_WIDTH = 840;
        public const int IMG_HEIGHT = 630;
    }
}
