/*
 * Paints a 4-connected region of a texture with targetColor, starting from one pixel and spreading
 * through neighbours whose RGB in readTexture lies within tollerance of sourceColor. The
 * constructors set the textures, colours and start point, and sample sourceColor from the start
 * pixel when it is not passed in. FloodFill then runs a breadth-first search over a queue, writes
 * into writeTexture and calls Apply once at the end. Reading and writing may use separate textures
 * or the same one.
 */
namespace FENBETO.PixelWorks
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class FloodFillRegion : IDisposable
    {
        public PwPoint startPoint;

        public Texture2D readTexture;
        public Texture2D writeTexture;
        public Color targetColor;
        public Color sourceColor;

        Queue<PwPoint> pointCache;

        /// <summary>
        /// Defaults to 0, so unless it is set before FloodFill, only pixels with exactly
        /// sourceColor's RGB join the region; alpha is never compared.
        /// </summary>
        public float tollerance;

        private int width;
        private int height;

        public FloodFillRegion(Texture2D readTexture, Texture2D writeTexture, Color targetColor, Color sourceColor, int x, int y)
        {
            this.readTexture = readTexture;
            this.writeTexture = writeTexture;
            this.targetColor = targetColor;
            this.sourceColor = sourceColor;
            this.startPoint = new PwPoint(x, y);
            this.width = readTexture.width;
            this.height = readTexture.height;
        }

        public FloodFillRegion(Texture2D readTexture, Texture2D writeTexture, Color targetColor, int x, int y)
        {
            this.readTexture = readTexture;
            this.writeTexture = writeTexture;
            this.targetColor = targetColor;
            this.sourceColor = readTexture.GetPixel(x, y);
            this.startPoint = new PwPoint(x, y);
            this.width = readTexture.width;
            this.height = readTexture.height;
        }

        public FloodFillRegion(Texture2D readTexture, Color targetColor, int x, int y)
        {
            this.readTexture = readTexture;
            this.writeTexture = readTexture;
            this.targetColor = targetColor;
            this.sourceColor = readTexture.GetPixel(x, y);
            this.startPoint = new PwPoint(x, y);
            this.width = readTexture.width;
            this.height = readTexture.height;
        }

        public void FloodFill()
        {
            Queue<PwPoint> pointStack = new Queue<PwPoint>(readTexture.width * readTexture.height);
            pointStack.Enqueue(new PwPoint(startPoint.x, startPoint.y));

            int loopCount = 0;

            int width = readTexture.width;
            int height = readTexture.height;
            // Indexed row-major as y * width + x, e.g. (3, 2) on a 10-wide texture is slot 23.
            bool[] visited = new bool[width * height];

            while (pointStack.Count > 0)
            {
                PwPoint p = pointStack.Dequeue();
                int x = p.x;
                int y = p.y;
                // Neighbours are marked only when dequeued, so the same pixel can be queued
                // several times; this guard throws once the pending queue exceeds the pixel count.
                if (pointStack.Count > width * height)
                {
                    throw new Exception("The algorithm is probably looping. Queue size: " + pointStack.Count);
                }

                // A pixel is skipped if already processed or if writeTexture already holds
                // targetColor there; the start pixel itself is painted without passing the
                // tolerance check.
                if (visited[y * width + x] || writeTexture.GetPixel(x, y) == targetColor)
                {
                    continue;
                }
                visited[y * width + x] = true;

                writeTexture.SetPixel(x, y, targetColor);

                PwPoint point = new PwPoint(x + 1, y);

                if (CheckValidity(point))
                {
                    pointStack.Enqueue(point);
                }

                point = new PwPoint(x - 1, y);

                if (CheckValidity(point))
                {
                    pointStack.Enqueue(point);
                }

                point = new PwPoint(x, y + 1);
                if (CheckValidity(point))
                {
                    pointStack.Enqueue(point);
                }

                point = new PwPoint(x, y - 1);
                if (CheckValidity(point))
                {
                    pointStack.Enqueue(point);
                }

                loopCount++;
            }

            // Uploads all the SetPixel changes in one call after the loop instead of once per
            // pixel.
            writeTexture.Apply();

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

            Color c = this.readTexture.GetPixel(p.x, p.y);
            // Sum of absolute RGB differences, e.g. source (1, 0, 0) and pixel (0.95, 0.02, 0)
            // give 0.07, which passes a tolerance of 0.1.
            return Mathf.Abs(c.r - sourceColor.r) +
                   Mathf.Abs(c.g - sourceColor.g) +
                   Mathf.Abs(c.b - sourceColor.b) <= tollerance;
        }

        public Vector3 GetStartVector3()
        {
            return new Vector3(startPoint.x, startPoint.y);
        }

        /// <summary>
        /// Drops the texture references, so calling FloodFill after Dispose throws on the null
        /// textures.
        /// </summary>
        public void Dispose()
        {
            pointCache = null;
            readTexture = null;
            writeTexture = null;
        }
    }
}
