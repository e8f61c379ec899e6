/*
 * Caches a texture's pixels in an [x, y] array and builds PwPixelRegion objects from it.
 * FindRegionByPointColor collects the 4-connected area around a start pixel whose RGB matches the
 * start colour within tollerance. GetSubTexture copies a rectangle from the cache into a new
 * point-filtered texture, while GetSubTexture3 reads the rectangle straight from the source
 * texture. The PwRegionToBitmap extensions turn a region into a texture or sprite filled with one
 * colour. The constructor reads the pixels once through GetPixels; after Clear releases the
 * texture and the cache, the pixel-reading methods throw.
 */
namespace FENBETO.PixelWorks
{
    using Common.Core;
    using System.Collections.Generic;
    using UnityEngine;

    public class PwPixelRegionFactory
    {
        private int width;
        private int height;
        private Texture2D sourceTexture;
        private Color[,] pixels; //pre cached pixel data

        private Color targetColor;
        /// <summary>
        /// Pixel count of the source texture, used as the queue capacity and as the loop guard.
        /// </summary>
        public int flatLeng;


        /// <summary>
        /// Above 0, a pixel matches when the sum of its absolute RGB differences is at most this
        /// amount; at 0 or below, exact RGB equality is required.
        /// </summary>
        public float tollerance = 0.1f;

        public PwPixelRegionFactory(Texture2D sourceTexture)
        {
            this.sourceTexture = sourceTexture;
            this.width = sourceTexture.width;
            this.height = sourceTexture.height;
            this.flatLeng = this.width * this.height;
            this.pixels = this.Generate2dPixels(sourceTexture.GetPixels());
        }

        public Texture2D GetSubTexture3(int x, int y, int subWidth, int subHeight)
        {
            Texture2D tex = new Texture2D(subWidth, subHeight, TextureFormat.RGBA32, false);
            int len1 = subWidth * subHeight;
            Debug.Log(" len " + len1);


            //2개의 루프로 인한 성능저하 개선

            Color[] pixelArray = this.sourceTexture.GetPixels(x, y, subWidth, subHeight);

            // Reads from sourceTexture rather than from the cached array, so it needs the texture
            // reference to still be set.
            tex.SetPixels(pixelArray);
            tex.Apply();
            return tex;
        }


        public Texture2D GetSubTexture(int x, int y, int subWidth, int subHeight)
        {
            Texture2D tex = new Texture2D(subWidth, subHeight, TextureFormat.RGBA32, false);
            tex.filterMode = FilterMode.Point;
            tex.wrapMode = TextureWrapMode.Clamp;
            int len = subWidth * subHeight;
            Debug.Log(" len " + len);
            Color[] pixelArray = new Color[len];
            int count = 0;
            // Copies rows bottom-up and left to right, matching the row order SetPixels expects; x
            // + subWidth and y + subHeight must not exceed the cache size, or the indexing throws.
            for (int h = y; h < y + subHeight; h++)
            {
                for (int w = x; w < x + subWidth; w++)
                {
                    pixelArray[count] = this.pixels[w, h]; //픽셀 방향 고려


                    count++;
                }
            }

            tex.SetPixels(pixelArray);
            tex.Apply();
            return tex;
        }

        public PwPixelRegion FindRegionByColor(Color targetColor)
        {
            // Only records targetColor and returns a region whose point list is empty.
            List<PwPoint> points = new List<PwPoint>();
            this.targetColor = targetColor;
            PwPixelRegion region = new PwPixelRegion();


            return region;
        }

        public PwPixelRegion FindRegionByPointColor(int startX, int startY)
        {
            // checkMap marks pixels when they are queued, so each pixel enters the queue at most
            // once and the region holds no duplicates.
            bool[,] checkMap = new bool[width, height];
            List<PwPoint> points = new List<PwPoint>();

            this.targetColor = this.GetPixel(startX, startY);
            PwPixelRegion region = new PwPixelRegion();
            region.points = points;
            region.startX = startX;
            region.startY = startY;
            region.color = targetColor;

            Queue<PwPoint> pointStack = new Queue<PwPoint>(this.flatLeng);

            // The start pixel is always included, since the colour it is compared against comes
            // from it.
            checkMap[startX, startY] = true;
            pointStack.Enqueue(new PwPoint(startX, startY));

            int loopCount = 0;

            // Inside the lambda, targetColor is the field set above; the lambda returns true only
            // when it queued the neighbour.
            System.Func<int, int, bool> floodFillFunc = (int _x, int _y) =>
            {
                if (_x < 0 || _x >= this.width)
                {
                    return false;
                }

                if (_y < 0 || _y >= this.height)
                {
                    return false;
                }

                if (checkMap[_x, _y] == true)
                {
                    return false;
                }

                Color c = this.GetPixel(_x, _y);
                if (tollerance > 0) //!=0
                {
                    if (!(Mathf.Abs(c.r - targetColor.r) +
                          Mathf.Abs(c.g - targetColor.g) +
                          Mathf.Abs(c.b - targetColor.b) <= tollerance))
                    {
                        return false;
                    }
                }
                else
                {
                    if (c.r != targetColor.r ||
                        c.g != targetColor.g ||
                        c.b != targetColor.b)
                    {
                        return false;
                    }
                }

                checkMap[_x, _y] = true;
                PwPoint point = new PwPoint(_x, _y);
                pointStack.Enqueue(point);

                return true;
            };

            while (pointStack.Count > 0)
            {
                PwPoint p = pointStack.Dequeue();
                int x = p.x;
                int y = p.y;
                // checkMap keeps the queue within flatLeng, so this throw acts only as a
                // safeguard.
                if (pointStack.Count > this.flatLeng)
                {
                    throw new System.Exception("The algorithm is probably looping. Queue size: " + pointStack.Count);
                }
                // Points are added in breadth-first order outward from the start.
                points.Add(p);

                floodFillFunc(x + 1, y);

                floodFillFunc(x - 1, y);

                floodFillFunc(x, y - 1);

                floodFillFunc(x, y + 1);
                loopCount++;
            }

            region.points = points;
            return region;
        }

        Color[,] Generate2dPixels(Color[] colors)
        {
            Color[,] pixels = new Color[this.width, this.height];
            int len = this.width * height;
            for (int i = 0; i < len; i++)
            {
                // i runs row-major from the bottom row, e.g. width 4 and i = 6 give x = 2, y = 1.
                int x = i % this.width;
                int y = (i - x) / this.width;
                pixels[x, y] = colors[i];
            }

            return pixels;
        }

        public Color GetPixel(int x, int y)
        {
            return this.pixels[x, y];
        }


        public void FloodFill()
        {
        }

        // Check that the point we are checking is within the bounds of the texture
        // and the color is the same as the one we are wanting to replace.
        private bool CheckValidity(PwPoint p)
        {
            if (p.x < 0 || p.x >= this.width)
            {
                return false;
            }

            if (p.y < 0 || p.y >= this.height)
            {
                return false;
            }

            Color c = this.GetPixel(p.x, p.y);
            if (tollerance > 0)
            {
                return Mathf.Abs(c.r - this.targetColor.r) +
                       Mathf.Abs(c.g - this.targetColor.g) +
                       Mathf.Abs(c.b - this.targetColor.b) <= tollerance;
            }

            // Exact equality of the r, g and b floats; alpha is ignored.
            return (c.r == this.targetColor.r &&
                    c.g == this.targetColor.g &&
                    c.b == this.targetColor.b);
        }

        public void Clear()
        {
            this.sourceTexture = null;
            this.pixels = null;
        }
    }

    public static class PwRegionToBitmap
    {
        public static Texture2D CreateTexture2d(this PwPixelRegion target, Color fillColor)
        {
            // Bounds are computed first so that minX and minY can shift points to the texture
            // origin, e.g. a point at x 5 with minX 3 lands at x 2.
            target.InitBoundsDm();
            Texture2D tex = new Texture2D(target.width, target.height);

            int len = target.points.Count;
            for (int i = 0; i < len; i++)
            {
                PwPoint p = target.points[i];
                int x = p.x - target.minX;
                int y = p.y - target.minY;
                // Only region pixels are written; every other pixel keeps whatever the new texture
                // starts with.
                tex.SetPixel(x, y, fillColor);
            }

            tex.Apply();

            return tex;
        }

        public static Sprite CreateSprite(this PwPixelRegion target, Color fillColor)
        {
            Texture2D tex = target.CreateTexture2d(fillColor);
            // The pivot (0, 0) puts the sprite's origin at its bottom-left corner.
            Sprite newSprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0, 0));
            return newSprite;
        }
    }
}
