/*
 * Defines integer pixel coordinates, coloured pixel records and a growable buffer of them, plus a
 * region type holding a list of points with a bounding box computed on demand. InitBoundsDm fills
 * in a region's bounds, centre and size. ContainsPoint and InBoundRectangle depend on those
 * bounds, so InitBoundsDm must run after the points are in place.
 */
namespace FENBETO.PixelWorks
{
    using System.Collections.Generic;
    using UnityEngine;

    public struct PwPoint
    {
        public int x;
        public int y;

        public PwPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct PwColorPoint
    {
        public Color color;
        public int x;
        public int y;

        public PwColorPoint(Color color, int x, int y)
        {
            this.color = color;
            this.x = x;
            this.y = y;
        }
    }

    public class PwPixelBuffer
    {
        public List<PwColorPoint>
            buffer;

        public PwPixelBuffer()
        {
            buffer = new List<PwColorPoint>();
        }

        public void Add(PwColorPoint item)
        {
            this.buffer.Add(item);
        }

        public void Clear()
        {
            if (this.buffer != null)
            {
                this.buffer.Clear();
            }

            // Clearing before replacing also empties any list a caller already took from buffer.
            this.buffer = new List<PwColorPoint>();
        }
    }

    public class PwPixelRegion
    {
        /// <summary>
        /// Sentinel extremes that the first point always replaces; if points is empty they stay as
        /// they are, and InBoundRectangle then rejects every point.
        /// </summary>
        public int minX = int.MaxValue;
        public int maxX = int.MinValue;
        public int minY = int.MaxValue;
        public int maxY = int.MinValue;
        public int width;
        public int height;
        public int centerX;
        public int centerY;

        public List<PwPoint> points;
        public Color brushColor;

        public int startX;
        public int startY;

        public Color color;

        bool needBoundCalculation = false;

        public PwPixelRegion()
        {
            points = new List<PwPoint>();
        }


        public void InitBoundsDm()
        {
            // Once set, the flag makes later calls return at once, so the bounds reflect points as
            // they were at the first call.
            if (needBoundCalculation == true)
            {
                return;
            }

            needBoundCalculation = true;
            int len = points.Count;
            for (int i = 0; i < len; i++)
            {
                PwPoint p = points[i];
                int x = p.x;
                int y = p.y;

                if (x > maxX)
                {
                    maxX = x;
                }

                if (y > maxY)
                {
                    maxY = y;
                }

                if (x < minX)
                {
                    minX = x;
                }

                if (y < minY)
                {
                    minY = y;
                }
            }

            // E.g. points (2,5) and (6,1) give centre (4,3) and a width and height of 4; these are
            // coordinate spans, one less than the pixel counts.
            centerX = (minX + maxX) / 2;
            centerY = (minY + maxY) / 2;

            width = maxX - minX;
            height = maxY - minY;
        }

        public bool ContainsPoint(int pointX, int pointY)
        {
            // The bounding-box test rejects outside points cheaply before the linear scan over
            // points.
            if (InBoundRectangle(pointX, pointY) == false)
            {
                return false;
            }

            int len = points.Count;
            for (int i = 0; i < len; i++)
            {
                PwPoint p = points[i];
                int x = p.x;
                int y = p.y;
                if (x == pointX && y == pointY)
                {
                    return true;
                }
            }

            return false;
        }

        public bool InBoundRectangle(int pointX, int pointY)
        {
            if (pointX < minX || pointX > maxX || pointY < minY || pointY > maxY)
            {
                return false;
            }

            return true;
        }

    }

}
