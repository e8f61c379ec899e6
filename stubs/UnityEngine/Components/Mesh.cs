// Stand-in for UnityEngine.Mesh (Unity engine): holds vertices, triangles, uv and colours; bounds and normals are
// computed for real from the vertices (setting triangles recalculates the bounds, as in Unity).
using System;

namespace UnityEngine
{
    public partial class Mesh : Object
    {
        Vector3[] verticesValue = new Vector3[0];
        int[] trianglesValue = new int[0];

        public Vector3[] vertices { get => (Vector3[])verticesValue.Clone(); set => verticesValue = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        public int[] triangles
        {
            get => (int[])trianglesValue.Clone();
            set
            {
                if (value != null) foreach (var i in value) if (i < 0 || i >= verticesValue.Length) throw new ArgumentException("Mesh.triangles: some indices reference out of bounds vertices.");
                trianglesValue = value != null ? (int[])value.Clone() : new int[0];
                RecalculateBounds();
            }
        }
        /// <summary>
        /// uv and colors return the array they hold and keep the array they are given, so editing a
        /// returned or assigned array changes the mesh; in Unity each get and each set of these
        /// makes a copy.
        /// </summary>
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        /// <summary>
        /// Here normals can be set only through RecalculateNormals, while Unity's Mesh.normals also
        /// has a public setter.
        /// </summary>
        public Vector3[] normals { get; private set; } = new Vector3[0];
        public Bounds bounds { get; set; }
        public int vertexCount => verticesValue.Length;

        public void Clear()
        {
            verticesValue = new Vector3[0];
            trianglesValue = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
            normals = new Vector3[0];
            bounds = default;
        }

        public void RecalculateBounds()
        {
            if (verticesValue.Length == 0) { bounds = default; return; }
            var b = new Bounds(verticesValue[0], Vector3.zero);
            foreach (var v in verticesValue) b.Encapsulate(v);
            bounds = b;
        }

        // Area-weighted face normals summed per vertex.
        public void RecalculateNormals()
        {
            var n = new Vector3[verticesValue.Length];
            for (int i = 0; i + 2 < trianglesValue.Length; i += 3)
            {
                int a = trianglesValue[i], b = trianglesValue[i + 1], c = trianglesValue[i + 2];
                var face = Vector3.Cross(verticesValue[b] - verticesValue[a], verticesValue[c] - verticesValue[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        protected internal override Object CloneForInstantiate()
        {
            var copy = (Mesh)base.CloneForInstantiate();
            copy.verticesValue = (Vector3[])verticesValue.Clone();
            copy.trianglesValue = (int[])trianglesValue.Clone();
            copy.uv = (Vector2[])uv.Clone();
            copy.colors = (Color[])colors.Clone();
            copy.normals = (Vector3[])normals.Clone();
            return copy;
        }
    }
}
