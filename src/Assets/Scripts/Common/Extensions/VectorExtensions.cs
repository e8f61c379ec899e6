/*
 * Vector helpers: widening Vector2 arrays to Vector3 with z = 0, the average point of a
 * collection, and the component-wise absolute value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Common.Extensions
{
    public static class VectorExtensions
    {
        public static Vector3[] ToVector3(this Vector2[] vectors)
        {
            return System.Array.ConvertAll(vectors, v => (Vector3)v);
        }

        public static Vector2 Centroid(this ICollection<Vector2> vectors)
        {
            // Sum of all points divided by their count; for example, (0,0) and (2,4) give (1,2).
            // An empty collection makes Aggregate throw.
            return vectors.Aggregate((agg, next) => agg + next) / vectors.Count();
        }

        public static Vector2 Abs(this Vector2 vector)
        {
            return new Vector2(Mathf.Abs(vector.x), Mathf.Abs(vector.y));
        }


    }
}
