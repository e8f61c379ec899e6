/*
 * Serializable float interval keeping start, end and length. The constructor sets length to end
 * minus start, and later field edits do not update it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Common.Core
{
    [Serializable]
    public struct RangeFloat2
    {
        public float start;
        public float end;
        public float length;

        public RangeFloat2(float start, float end)
        {
            this.start = start;
            this.end = end;
            this.length = end - start;
        }
    }
}
