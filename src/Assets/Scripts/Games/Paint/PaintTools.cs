/*
 * Two integer helpers: a clamp whose lower bound is the brush size, and a mapping of a value onto
 * the 0–255 byte range across a from–to band, rising or falling depending on which end is larger.
 */
namespace Assets.Scripts.Games.Paint
{
    public static class PaintTools
    {

        /// <summary>
        /// The lower check runs first, so a value equal to brushSize also returns brushSize, and if
        /// max is below brushSize, brushSize wins.
        /// </summary>
        public static int ClampBrushInt(int value, int brushSize, int max)
        {
            if (value <= brushSize)
            {
                return brushSize;
            }
            if (value > max)
            {
                return max;
            }
            return value;
        }
        public static byte LerpByte(byte from, int to, int value)
        {
            // linear
            if (from < to)
            {

                // from:50 to:100 value:70
                if (value < from)
                {
                    return 0;
                }
                else if (value > to)
                {
                    return 255;
                }
                // Integer math: the example above gives 255*20/50 = 102.
                return (byte)(255 * (value - from) / (to - from));

            }
            else if (from > to)
            {
                if (value < to)
                {
                    return 255;
                }
                else if (value > from)
                {
                    return 0;
                }
                // Falling band, e.g. from 100, to 50, value 70: 255 - 255*20/50 = 153.
                return (byte)(255 - (255 * (value - to) / (from - to)));
            }
            // Reached only when from equals to, which avoids dividing by zero.
            return 0;
        }
    }
}
