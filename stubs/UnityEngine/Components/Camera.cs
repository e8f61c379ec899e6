// Stand-in for UnityEngine.Camera (Unity engine): no rendering; orthographic screen/viewport/world conversions from
// the camera's position and orthographicSize (rotation ignored). The pixel size comes from Screen. A camera is
// orthographic unless set otherwise (this project is 2D); the conversions are orthographic either way.
namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // The first enabled camera, on an active object, tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Unity sets this only while a camera renders; with no rendering the stand-in answers the main camera.
        public static Camera current => main;

        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public int pixelWidth => Mathf.RoundToInt(pixelRect.width);
        public int pixelHeight => Mathf.RoundToInt(pixelRect.height);
        public float aspect => pixelHeight > 0 ? pixelRect.width / pixelRect.height : 1f;

        Vector2 HalfExtents => new Vector2(orthographicSize * aspect, orthographicSize);

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            var h = HalfExtents;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * h.x, p.y + (v.y - 0.5f) * 2f * h.y, p.z + v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            var h = HalfExtents;
            return new Vector3((w.x - p.x) / (2f * h.x) + 0.5f, (w.y - p.y) / (2f * h.y) + 0.5f, w.z - p.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            var r = pixelRect;
            return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            var r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
    }
}
