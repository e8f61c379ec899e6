/*
 * Serializable float interval stored as a start and a length; end is derived on each read, so
 * start 2 and length 3 give end 5.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Common.Core
{
    [Serializable]
    public struct RangeFloat
    {
        public float start;
        public float length;

        public RangeFloat(float start, float length)
        {
            this.start = start;
            this.length = length;
        }


        public float end
        {
            get
            {
                return start + length;
            }

          
        }
    }
}
