/*
 * Describes one hidden part as a pixel rectangle between two corners, with a found flag and two
 * indexes. Width, height and center are recomputed from the corners on every read, so the corners
 * may be given in either order.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Games.Saklambac
{
    public class SaklambacPartModel
    {
        public SaklambacPartModel()
        {
            found = false;
        }

        public bool found;

        public int width
        {
            get
            {
                return Math.Abs(x2 - x1);
            }
        }

        public int height
        {
            get
            {
                return Math.Abs(y2 - y1);
            }
        }

        public int x1;
        public int y1;

        public int x2;
        public int y2;
        internal int index;
        internal int statePartIndex;

        public int centerX
        {
            get
            {
                // Integer division truncates, for example x1 = 10 and x2 = 15 give 12.
                return (x2 + x1) / 2;
            }
        }

        public int centerY
        {
            get
            {
                return (y2 + y1) / 2;
            }
        }
    }
}
