// Stand-in for UnityEngine.Renderer, SpriteRenderer, SpriteMask, MeshRenderer, MeshFilter, LineRenderer and
// TrailRenderer (Unity engine): nothing is drawn; they hold their values, and bounds are real world-space boxes
// (the sprite's size and pivot, the mesh's bounds or the line's points, through the transform).
using System;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        Material sharedMaterialValue;
        bool materialInstanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get => sharedMaterialValue;
            set { sharedMaterialValue = value; materialInstanced = false; }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!materialInstanced && sharedMaterialValue != null)
                {
                    sharedMaterialValue = new Material(sharedMaterialValue) { name = sharedMaterialValue.name + " (Instance)" };
                    materialInstanced = true;
                }
                return sharedMaterialValue;
            }
            set => sharedMaterial = value;
        }

        public Bounds bounds
        {
            get
            {
                var local = LocalBounds();
                var min = local.min;
                var max = local.max;
                var result = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    result.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
                return result;
            }
        }

        // The renderer's box in local space; a plain renderer is taken to be a unit quad.
        internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));

        internal static Bounds SpriteLocalBounds(Sprite sprite)
        {
            if (sprite == null) return new Bounds(Vector3.zero, Vector3.zero);
            float ppu = sprite.pixelsPerUnit > 0 ? sprite.pixelsPerUnit : 100f;
            var size = sprite.rect.size / ppu;
            var center = (sprite.rect.size * 0.5f - sprite.pivot) / ppu;
            return new Bounds(center, size);
        }
    }

    public partial class SpriteRenderer : Renderer
    {
        Sprite spriteValue;

        public Color color { get; set; } = Color.white;
        public SpriteMaskInteraction maskInteraction { get; set; }
        public Vector2 size { get; set; }

        public Sprite sprite
        {
            get => spriteValue;
            set
            {
                spriteValue = value;
                if (value != null) size = SpriteLocalBounds(value).size;
            }
        }

        internal override Bounds LocalBounds() => SpriteLocalBounds(spriteValue);
    }

    public partial class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
        internal override Bounds LocalBounds() => SpriteLocalBounds(sprite);
    }

    public partial class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds()
        {
            var mesh = GetComponent<MeshFilter>()?.mesh;
            return mesh != null ? mesh.bounds : base.LocalBounds();
        }
    }

    public partial class MeshFilter : Component
    {
        /// <summary>
        /// This is a plain property, so reading it makes no copy. Unity's mesh getter gives the
        /// filter its own instance of the shared mesh.
        /// </summary>
        public Mesh mesh { get; set; }
    }

    public partial class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) throw new ArgumentOutOfRangeException(nameof(index));
            positions[index] = position;
        }

        public Vector3 GetPosition(int index) => positions[index];

        /// <summary>
        /// The box covers only the points and leaves no room for the line's width. Unity's renderer
        /// bounds include the width.
        /// </summary>
        internal override Bounds LocalBounds()
        {
            if (positions.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            var b = new Bounds(ToLocal(positions[0]), Vector3.zero);
            foreach (var p in positions) b.Encapsulate(ToLocal(p));
            return b;
        }

        Vector3 ToLocal(Vector3 p) => useWorldSpace ? transform.InverseTransformPoint(p) : p;
    }

    public partial class TrailRenderer : Renderer
    {
    }
}
