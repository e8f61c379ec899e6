/*
 * Compile-time values for the Saklambac scenes. The play screen reads the bundle key, the table
 * tile width and IMG_SCALE, using IMG_SCALE both as the board zoom and in its pixel-to-world
 * mapping, so these two uses must stay in step.
 */
namespace Assets.Scripts.Games.Saklambac
{
    public class SaklambacConstants
    {
        public const float PPU = 100;

        public const string BUNLE_KEY = "game_saklambac";
        public const string XML_KEY = "xmlName";
        public const int SELECTED_PART_COUNT = 5;
        public const int TABLE_IMG_WIDTH = 100;
        public const int TABLE_IMG_HEIGHT = 500;
        public const int IMG_WIDTH = 800;
        public const int IMG_HEIGHT = 600;
        public const float IMG_SCALE = 1.46f;
    }
}
