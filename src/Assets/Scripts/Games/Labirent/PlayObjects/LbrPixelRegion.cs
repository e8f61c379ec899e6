/*
 * Collects the pixel points of one colored region and works out their bounding box and integer
 * center.
 */
using Assets.Scripts.Games.Labirent.LabirentModel;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Games.Labirent.PlayObjects
{
    public class LbrPixelRegion
    {
        public Color color;
        public List<LbrPoint> points;

        public LbrPixelRegion()
        {
            points = new List<LbrPoint>();
        }
        public int centerX;
        public int centerY;
        public int minX = int.MaxValue;
        public int maxX = int.MinValue;
        public int minY = int.MaxValue;
        public int maxY = int.MinValue;

        /// <summary>
        /// Min and max start at the int extremes, so the first point sets both. They are not reset,
        /// so a repeat call also covers earlier points. The center is the truncated midpoint: x
        /// from 3 to 8 gives 5. With no points, (MaxValue + MinValue) / 2 leaves the center at 0.
        /// </summary>
        public void InitBoundsDm()
        {
            for (int i = 0, len = points.Count; i < len; i++)
            {
                var item = points[i];
                var x = item.x;
                var y = item.y;
                if (x > maxX)
                    maxX = x;
                if (y > maxY)
                    maxY = y;

                if (x < minX)
                    minX = x;
                if (y < minY)
                    minY = y;
            }


            centerX = (minX + maxX) / 2;
            centerY = (minY + maxY) / 2;
        }

    }
}
