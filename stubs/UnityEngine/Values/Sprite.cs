// Stand-in for UnityEngine.Sprite (Unity engine): a texture region with pivot and pixels-per-unit; no mesh.
namespace UnityEngine
{
    public sealed partial class Sprite : Object
    {
        private Vector2 m_NormalizedPivot;

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// This always equals rect here. In Unity, textureRect can differ from rect for a sprite
        /// packed into an atlas, and it throws for a tightly packed one.
        /// </summary>
        public Rect textureRect => rect;
        public float pixelsPerUnit { get; private set; }

        // In pixels, relative to the rect's lower-left corner, as Unity reports it.
        public Vector2 pivot => new Vector2(m_NormalizedPivot.x * rect.width, m_NormalizedPivot.y * rect.height);

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f);
                var center = new Vector3((0.5f - m_NormalizedPivot.x) * size.x, (0.5f - m_NormalizedPivot.y) * size.y, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null)
            {
                Debug.LogError("Sprite.Create: texture is null");
                return null;
            }
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError(string.Format("Could not create a sprite ({0}, {1}, {2}, {3}) from a {4}x{5} texture.",
                    rect.x, rect.y, rect.width, rect.height, texture.width, texture.height));
                return null;
            }
            if (pixelsPerUnit <= 0f) pixelsPerUnit = 1f;
            return new Sprite { texture = texture, rect = rect, m_NormalizedPivot = pivot, pixelsPerUnit = pixelsPerUnit, name = "" };
        }
    }
}
