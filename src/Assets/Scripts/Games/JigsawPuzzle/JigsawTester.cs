/*
 * Debug MonoBehaviour that builds a PuzzleTable with zero size, then samples a cubic Bezier
 * through the four corners of a 4 by 4 square. It triangulates the samples with Triangulator and
 * attaches the result as a mesh on its own GameObject. CreateCurve and the loop in Start sample
 * the same curve, so the vertex list holds 101 points from CreateCurve followed by 50 more.
 */
using Assets.Scripts.Common.Utils.Geom;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Games.JigsawPuzzle.gameModel;

namespace Assets.Scripts.Games.JigsawPuzzle
{
    public class JigsawTester : MonoBehaviour
    {
        int segments;

        private void Start()
        {
            var jg = new PuzzleTable(Vector2.zero);
            Debug.Log("genarared...");
            
            float size = 4;
            Vector2[] points = new Vector2[]
            {
                new Vector2(0, 0),
                new Vector2(0, size),
                new Vector2(size, size),
                new Vector2(size, 0)
            };
            List<Vector2> controlList = new();
            controlList = CreateCurve(points.ToList());
            for (int i = 0; i < 50; i++)
            {
                // Appends points at t = 0, 0.02, … 0.98 after the CreateCurve samples.
                var pos = CalculateCubicBezierPoint(i / 50f, points[0], points[1], points[2], points[3]);
                controlList.Add(pos);
            }

            var controlPointsList = controlList.ToArray();
            
            Triangulator tr = new Triangulator(controlPointsList);
            int[] indices = tr.Triangulate();

            // Create the Vector3 vertices
            Vector3[] vertices = new Vector3[controlPointsList.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                // The 2D samples become vertices in the z = 0 plane.
                vertices[i] = new Vector3(controlPointsList[i].x, controlPointsList[i].y, 0);
            }

            // Create the mesh
            Mesh msh = new Mesh();
            msh.vertices = vertices;
            msh.triangles = indices;
            msh.RecalculateNormals();
            msh.RecalculateBounds();

            // Set up game object with mesh;
            gameObject.AddComponent(typeof(MeshRenderer));
            MeshFilter filter = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
            filter.mesh = msh;
            
        }

        /// <summary>
        /// Bernstein form of a cubic Bezier: at t = 0 it returns p0 and at t = 1 it returns p3. The
        /// Vector2 result is widened to Vector3 on return.
        /// </summary>
        Vector3 CalculateCubicBezierPoint(float t, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
        {
            float u = 1 - t;
            float tt = t * t;
            float uu = u * u;
            float uuu = uu * u;
            float ttt = tt * t;

            Vector2 p = uuu * p0; //first term
            p += 3 * uu * t * p1; //second term
            p += 3 * u * tt * p2; //third term
            p += ttt * p3; //fourth term

            return p;
        }
        
        /// <summary>
        /// Same cubic Bezier as CalculateCubicBezierPoint, but with t as the last argument and a
        /// Vector2 result.
        /// </summary>
        Vector2 BezierPathCalculation(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t)
        {
            float tt = t * t;
            float ttt = tt * t;
            float u = 1f - t;
            float uu = u * u;
            float uuu = uu * u;
        
            Vector2 p = uuu * p0;
            p += 3 * uu * t * p1; 
            p += 3 * u * tt * p2;
            p += ttt * p3;
            return p;
        }
        
        /// <summary>
        /// Chains cubic segments that share end points, stepping s by 3. With 4 points, segments is
        /// 1 and a single pass adds the t = 0 point plus 100 samples, giving 101 points. With 7
        /// points, two passes add 50 samples each.
        /// </summary>
        public List<Vector2> CreateCurve(List<Vector2> controlPoints)
        {
            segments = controlPoints.Count / 3;
            List<Vector2> compositeBezier = new List<Vector2>();
            int bezierSmoothness = 100;
            for (int s = 0; s < controlPoints.Count - 3; s += 3)
            {
                //Getting all our points
                var p0 = controlPoints[s];
                var p1 = controlPoints[s + 1];
                var p2 = controlPoints[s + 2];
                var p3 = controlPoints[(s + 3)];

                if (s == 0)
                {
                    //Adding the first point of the bezier curve
                    compositeBezier.Add(BezierPathCalculation(p0, p1, p2, p3, 0));
                }

                // Integer division splits the 100 samples evenly across segments; t runs from 0 up
                // to, but not including, 1.
                for (int b = 0; b < bezierSmoothness /segments; b++)
                {
                    float t = 1f / (bezierSmoothness / segments) * b;
                    Vector2 B;
                    B = default(Vector2);
                    B = BezierPathCalculation(p0, p1, p2, p3, t);
                    compositeBezier.Add(B);
                }
            }
            
            return compositeBezier;
        }
    }
}
