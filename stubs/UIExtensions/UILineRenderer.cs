// Stand-in for UILineRenderer (Unity UI Extensions): a UI graphic holding a polyline (Points may be null) and its
// thickness; its mesh is one quad per segment.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        [SerializeField] Vector2[] m_points;
        [SerializeField] float lineThickness = 2;

        public Vector2[] Points
        {
            get => m_points;
            set
            {
                if (m_points == value) return;
                m_points = value;
                SetAllDirty();
            }
        }

        public float LineThickness
        {
            get => lineThickness;
            set { lineThickness = value; SetAllDirty(); }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            if (m_points == null || m_points.Length < 2) return;
            Color32 c = color;
            for (int i = 1; i < m_points.Length; i++)
            {
                var a = m_points[i - 1];
                var b = m_points[i];
                var dir = (b - a).normalized;
                var side = new Vector2(-dir.y, dir.x) * (lineThickness / 2f);
                int start = vh.currentVertCount;
                vh.AddVert(a - side, c, new Vector2(0, 0));
                vh.AddVert(a + side, c, new Vector2(0, 1));
                vh.AddVert(b + side, c, new Vector2(1, 1));
                vh.AddVert(b - side, c, new Vector2(1, 0));
                vh.AddTriangle(start, start + 1, start + 2);
                vh.AddTriangle(start + 2, start + 3, start);
            }
        }
    }
}
