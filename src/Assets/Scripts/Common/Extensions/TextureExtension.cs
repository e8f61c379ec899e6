/*
 * Scanline flood fills that work on a copy of a texture's pixels and write the result back with
 * SetPixels. FloodFillArea replaces the connected region of pixels that match the start pixel's
 * color. FloodFillBorder fills outward from the start until it meets pixels of a given border
 * color. Both take a seed point from a queue, fill its row right and then left until a stop
 * condition, and queue the pixels directly above and below each filled one. Apply is not called
 * here, so the caller must upload the changed pixels.
 */
using UnityEngine;

namespace Assets.Scripts.Common.Extensions
{

    public static class TextureExtension
    {
        /// <summary>
        /// Seed coordinates are stored as 16-bit shorts; the int constructor narrows them with a
        /// cast.
        /// </summary>
        public struct Point
        {
            public short x;
            public short y;

            public Point(short aX, short aY)
            {
                this.x = aX;
                this.y = aY;
            }

            public Point(int aX, int aY) : this((short)aX, (short)aY)
            { }
        }

        public static void FloodFillArea(this Texture2D aTex, int aX, int aY, Color aFillColor)
        {
            int w = aTex.width;
            int h = aTex.height;
            var initialColor = aTex.GetPixels();
            // Pixels are indexed row by row as x + y × width, the layout GetPixels returns, with y
            // counted from the bottom row.
            var refCol = initialColor[aX + aY * w];

            System.Collections.Generic.Queue<Point> nodes = new System.Collections.Generic.Queue<Point>();
            nodes.Enqueue(new Point(aX, aY));
            while (nodes.Count > 0)
            {
                var current = nodes.Dequeue();
                // Fills rightward from the seed, stopping at the first pixel that is not the
                // reference color or already has the fill color.
                for (var i = current.x; i < w; i++)
                {
                    var C = initialColor[i + current.y * w];
                    // Testing against aFillColor also stops the fill when the reference color
                    // equals the fill color, so no pixel is queued over and over.
                    if (C != refCol || C == aFillColor)
                        break;
                    initialColor[i + current.y * w] = aFillColor;
                    if (current.y + 1 < h)
                    {
                        C = initialColor[i + current.y * w + w];
                        if (C == refCol && C != aFillColor)
                            nodes.Enqueue(new Point(i, current.y + 1));
                    }
                    if (current.y - 1 >= 0)
                    {
                        C = initialColor[i + current.y * w - w];
                        if (C == refCol && C != aFillColor)
                            nodes.Enqueue(new Point(i, current.y - 1));
                    }
                }
                // The leftward pass starts one pixel left of the seed, since the rightward pass
                // already filled the seed itself.
                for (var i = current.x - 1; i >= 0; i--)
                {
                    var C = initialColor[i + current.y * w];
                    if (C != refCol || C == aFillColor)
                        break;
                    initialColor[i + current.y * w] = aFillColor;
                    if (current.y + 1 < h)
                    {
                        C = initialColor[i + current.y * w + w];
                        if (C == refCol && C != aFillColor)
                            nodes.Enqueue(new Point(i, current.y + 1));
                    }
                    if (current.y - 1 >= 0)
                    {
                        C = initialColor[i + current.y * w - w];
                        if (C == refCol && C != aFillColor)
                            nodes.Enqueue(new Point(i, current.y - 1));
                    }
                }
            }
            aTex.SetPixels(initialColor);
        }

        public static void FloodFillBorder(this Texture2D aTex, int aX, int aY, Color aFillColor, Color aBorderColor)
        {
            int w = aTex.width;
            int h = aTex.height;
            var initialColor = aTex.GetPixels();
            // One byte per pixel marks filled pixels, so the fill stops on visited pixels whatever
            // colors it paints.
            var pixelSwag = new byte[initialColor.Length];
            var borderColor = aBorderColor;

            System.Collections.Generic.Queue<Point> nodes = new System.Collections.Generic.Queue<Point>();
            nodes.Enqueue(new Point(aX, aY));
            while (nodes.Count > 0)
            {
                var current = nodes.Dequeue();
                for (var i = current.x; i < w; i++)
                {
                    // Stops at a visited pixel or an exact border-color match; any other color is
                    // painted over.
                    if (pixelSwag[i + current.y * w] > 0 || initialColor[i + current.y * w] == borderColor)
                        break;
                    initialColor[i + current.y * w] = aFillColor;
                    pixelSwag[i + current.y * w] = 1;
                    if (current.y + 1 < h)
                    {
                        if (pixelSwag[i + current.y * w + w] == 0 && initialColor[i + current.y * w + w] != borderColor)
                            nodes.Enqueue(new Point(i, current.y + 1));
                    }
                    if (current.y - 1 >= 0)
                    {
                        if (pixelSwag[i + current.y * w - w] == 0 && initialColor[i + current.y * w - w] != borderColor)
                            nodes.Enqueue(new Point(i, current.y - 1));
                    }
                }
                for (var i = current.x - 1; i >= 0; i--)
                {
                    if (pixelSwag[i + current.y * w] > 0 || initialColor[i + current.y * w] == borderColor)
                        break;
                    initialColor[i + current.y * w] = aFillColor;
                    pixelSwag[i + current.y * w] = 1;
                    if (current.y + 1 < h)
                    {
                        if (pixelSwag[i + current.y * w + w] == 0 && initialColor[i + current.y * w + w] != borderColor)
                            nodes.Enqueue(new Point(i, current.y + 1));
                    }
                    if (current.y - 1 >= 0)
                    {
                        if (pixelSwag[i + current.y * w - w] == 0 && initialColor[i + current.y * w - w] != borderColor)
                            nodes.Enqueue(new Point(i, current.y - 1));
                    }
                }
            }

            aTex.SetPixels(initialColor);
        }
    }
}
