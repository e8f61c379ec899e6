/*
 * Fixed sizes, counts and scale for the difference game; the XML parser subtracts part y values
 * from IMG_HEIGHT to flip them.
 */
namespace Assets.Scripts.Games.FarkBulmaca.FBModel
{
    public class FarkBulConstants
    {
        public const int SELECTED_PART_COUNT = 5;


        public const int TABLE_IMG_WIDTH = 100;
        public const int TABLE_IMG_HEIGHT = 500;
        public const int IMG_WIDTH = 600;
        public const int IMG_HEIGHT = 700;

        public const float IMG_SCALE = 1.46f;
    }
}
