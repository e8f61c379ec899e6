using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Mdl.MapMenu
{
    /// <summary>
    /// Moves the map camera: one finger or the left mouse button drags it, two fingers or the
    /// mouse wheel zoom it around the pinch point. The view is kept inside the map world, which is
    /// wordSizeWidth by wordSizeHeight and centred on the world origin; the orthographic size never
    /// grows past half the world height. A short touch that barely moves is a tap and is passed to
    /// onTap as a world point. While lockMap is set (a popup is open) input is ignored. The last
    /// camera position and size are kept in static fields, so MoveOldPosition can put the camera
    /// back where it was when the map scene loads again.
    /// </summary>
    public class CameraPanAndZoom : MonoBehaviour
    {
        public static bool lockMap;

        private static bool hasOldPosition;
        private static Vector3 oldPosition;
        private static float oldSize;

        public Camera cam;

        /// <summary>
        /// World height of the map: three background cells of 14.4 units.
        /// </summary>
        public float wordSizeHeight = 43.2f;
        /// <summary>
        /// World width of the map: three background cells of 25.6 units.
        /// </summary>
        public float wordSizeWidth = 76.8f;
        public float minCamSize = 3f;

        [Tooltip("The maximum movement in pixels for a touch to be treated as a tap")]
        public float maxDistanceForTap = 40;
        [Tooltip("The maximum duration in seconds for a touch to be treated as a tap")]
        public float maxDurationForTap = 0.4f;
        [Tooltip("Zoom step for one notch of the scroll wheel")]
        public float mouseScrollSpeed = 0.9f;

        public VectorEvent onStartTouch = new VectorEvent();
        public VectorEvent onEndTouch = new VectorEvent();
        public VectorEvent onSwipe = new VectorEvent();
        public VectorEvent onTap = new VectorEvent();
        public PinchEvent onPinch = new PinchEvent();

        private bool isTouching;
        private Vector2 touch0StartPosition;
        private Vector2 touch0LastPosition;
        private float touch0StartTime;
        private bool canUseMouse;

        /// <summary>
        /// Screen position of the last touch or mouse press, updated while dragging.
        /// </summary>
        public Vector2 touchPosition
        {
            get { return touch0LastPosition; }
        }

        void Awake()
        {
            if (cam == null)
                cam = GetComponent<Camera>();
            if (cam == null)
                cam = Camera.main;
        }

        void Start()
        {
            canUseMouse = Application.platform != RuntimePlatform.IPhonePlayer &&
                          Application.platform != RuntimePlatform.Android && Input.mousePresent;
            ClampCamera();
        }

        void Update()
        {
            if (lockMap || cam == null)
            {
                // A drag that was going on when a popup opened ends here, so it does not continue
                // when the popup closes.
                if (isTouching)
                {
                    isTouching = false;
                    onEndTouch.Invoke(touch0LastPosition);
                }
                return;
            }

            if (canUseMouse)
                UpdateWithMouse();
            else
                UpdateWithTouch();
        }

        private void UpdateWithTouch()
        {
            int touchCount = Input.touchCount;
            if (touchCount == 1)
            {
                var touch0 = Input.GetTouch(0);
                switch (touch0.phase)
                {
                    case TouchPhase.Began:
                        // Touches that start on a UI element belong to that element, not the map.
                        if (IsOverUI(touch0.fingerId))
                            return;
                        BeginTouch(touch0.position);
                        break;
                    case TouchPhase.Moved:
                        if (!isTouching)
                            return;
                        touch0LastPosition = touch0.position;
                        if (touch0.deltaPosition != Vector2.zero)
                            Pan(touch0.deltaPosition);
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        if (isTouching)
                            EndTouch(touch0.position);
                        break;
                }
            }
            else if (touchCount == 2)
            {
                var touch0 = Input.GetTouch(0);
                var touch1 = Input.GetTouch(1);
                if (touch0.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Ended)
                    return;

                // A second finger turns the touch into a pinch, so it can no longer end as a tap.
                touch0StartTime = -maxDurationForTap - 1;
                isTouching = true;
                touch0LastPosition = touch0.position;

                // The distance in the previous frame is rebuilt from this frame's positions minus
                // their deltas.
                float oldDistance = Vector2.Distance(touch0.position - touch0.deltaPosition,
                    touch1.position - touch1.deltaPosition);
                float newDistance = Vector2.Distance(touch0.position, touch1.position);
                if (oldDistance > 0 && oldDistance != newDistance)
                {
                    Vector2 midPos = (touch0.position + touch1.position) / 2;
                    Zoom(midPos, oldDistance, newDistance);
                }
            }
            else if (isTouching)
            {
                isTouching = false;
                onEndTouch.Invoke(touch0LastPosition);
            }
        }

        private void UpdateWithMouse()
        {
            Vector2 mousePos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0) && !IsOverUI(-1))
            {
                BeginTouch(mousePos);
            }
            else if (Input.GetMouseButton(0) && isTouching)
            {
                Vector2 delta = mousePos - touch0LastPosition;
                touch0LastPosition = mousePos;
                if (delta != Vector2.zero)
                    Pan(delta);
            }

            if (Input.GetMouseButtonUp(0) && isTouching)
            {
                EndTouch(mousePos);
            }

            // One wheel notch is a fixed zoom step: scrolling up zooms in by mouseScrollSpeed,
            // scrolling down zooms out by its inverse.
            if (Input.mouseScrollDelta.y != 0 && !IsOverUI(-1))
            {
                float newDistance = Input.mouseScrollDelta.y > 0 ? 1 / mouseScrollSpeed : mouseScrollSpeed;
                Zoom(mousePos, 1f, newDistance);
            }
        }

        private void BeginTouch(Vector2 position)
        {
            touch0StartPosition = position;
            touch0LastPosition = position;
            touch0StartTime = Time.time;
            isTouching = true;
            onStartTouch.Invoke(position);
        }

        private void EndTouch(Vector2 position)
        {
            touch0LastPosition = position;
            isTouching = false;
            if (Time.time - touch0StartTime <= maxDurationForTap &&
                Vector2.Distance(position, touch0StartPosition) <= maxDistanceForTap)
            {
                Vector2 worldPoint = cam.ScreenToWorldPoint(position);
                onTap.Invoke(worldPoint);
            }

            onEndTouch.Invoke(position);
        }

        private static bool IsOverUI(int pointerId)
        {
            var eventSystem = EventSystem.current;
            return eventSystem != null && eventSystem.IsPointerOverGameObject(pointerId);
        }

        /// <summary>
        /// Moves the camera against the drag, so the map follows the finger: a screen delta is
        /// turned into world units through the orthographic size.
        /// </summary>
        private void Pan(Vector2 screenDelta)
        {
            float unitsPerPixel = cam.orthographicSize * 2f / Screen.height;
            var pos = cam.transform.position;
            pos.x -= screenDelta.x * unitsPerPixel;
            pos.y -= screenDelta.y * unitsPerPixel;
            cam.transform.position = pos;
            ClampCamera();
            SavePosition();
            onSwipe.Invoke(screenDelta);
        }

        /// <summary>
        /// Scales the orthographic size by oldDistance / newDistance and keeps the world point
        /// under midPoint where it was on screen.
        /// </summary>
        private void Zoom(Vector2 midPoint, float oldDistance, float newDistance)
        {
            Vector3 before = cam.ScreenToWorldPoint(midPoint);
            cam.orthographicSize = Mathf.Clamp(cam.orthographicSize * oldDistance / newDistance, minCamSize,
                GetMaxCamSize());
            Vector3 after = cam.ScreenToWorldPoint(midPoint);

            var pos = cam.transform.position;
            pos.x += before.x - after.x;
            pos.y += before.y - after.y;
            cam.transform.position = pos;
            ClampCamera();
            SavePosition();
            onPinch.Invoke(oldDistance, newDistance);
        }

        private float GetMaxCamSize()
        {
            float maxByHeight = wordSizeHeight / 2f;
            float maxByWidth = wordSizeWidth / 2f / cam.aspect;
            return Mathf.Max(minCamSize, Mathf.Min(maxByHeight, maxByWidth));
        }

        /// <summary>
        /// Keeps the camera view inside the world rectangle.
        /// </summary>
        private void ClampCamera()
        {
            if (cam == null)
                return;

            cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, minCamSize, GetMaxCamSize());
            float halfHeight = cam.orthographicSize;
            float halfWidth = halfHeight * cam.aspect;
            float limitX = Mathf.Max(0, wordSizeWidth / 2f - halfWidth);
            float limitY = Mathf.Max(0, wordSizeHeight / 2f - halfHeight);

            var pos = cam.transform.position;
            pos.x = Mathf.Clamp(pos.x, -limitX, limitX);
            pos.y = Mathf.Clamp(pos.y, -limitY, limitY);
            cam.transform.position = pos;
        }

        /// <summary>
        /// Stores the view the user moved to. Only user moves are stored, so the scene's starting
        /// view does not overwrite the position kept from the last visit.
        /// </summary>
        private void SavePosition()
        {
            hasOldPosition = true;
            oldPosition = cam.transform.position;
            oldSize = cam.orthographicSize;
        }

        /// <summary>
        /// Puts the camera back to the last stored position and size, then raises onSwipe and
        /// onPinch so the grid and the bubbles update to the restored view.
        /// </summary>
        public void MoveOldPosition()
        {
            if (cam == null)
                return;

            if (hasOldPosition)
            {
                var pos = cam.transform.position;
                pos.x = oldPosition.x;
                pos.y = oldPosition.y;
                cam.transform.position = pos;
                cam.orthographicSize = oldSize;
            }

            ClampCamera();
            onSwipe.Invoke(Vector2.zero);
            onPinch.Invoke(1f, 1f);
        }
    }
}
