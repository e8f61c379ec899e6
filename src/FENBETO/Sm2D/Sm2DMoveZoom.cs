/*
 * Pans and zooms the GameObject it is attached to from mouse or touch input, keeping the content
 * inside a bounds rectangle. Update takes the mouse path on non-mobile devices with a mouse and
 * the touch path otherwise. Single-pointer drags become OnSwipe, short small presses become
 * OnClick, and two fingers or the scroll wheel become OnPinch. Moves set needCheckBounds, and
 * LateUpdate then runs CheckInBounds once to clamp the position. Subclasses supply contentSize;
 * the base returns zero, which makes OnPinch do nothing.
 */
using Assets.Scripts.Common.Events;
using DG.Tweening;
using System;
using UnityEngine;
using CommonUnityEvents = Assets.Scripts.Common.Events.CommonUnityEvents;

namespace FENBETO.Sm2D {

    public class Sm2DMoveZoom : MonoBehaviour {

        /// <summary>
        /// Extents recomputed in CalcBounds from the four bound values; CheckInBounds compares the
        /// content size against them.
        /// </summary>
        protected float boundWidth;
        protected float boundHeight;
        public float contentWidth;
        public float contentHeight;
        [Header("mile stones for bounds ")]
        public GameObject mile_stone_top;
        public GameObject mile_stone_bottom;
        public GameObject mile_stone_left;
        public GameObject mile_stone_right;
        /// <summary>
        /// OnPinch re-parents this object to the controller on every pinch, so it must be assigned.
        /// </summary>
        public GameObject mile_stone_middle;
        [Tooltip("The controlled camera, ignored of controlCamera=false")]
        public Camera cam;
        [Header("Bounds")]
        [Tooltip("Is the camera bound to an area?")]
        public bool useBounds = false;
        public bool isTouching { get; private set; }
        public bool isDragging { get; private set; }
        /// <summary>
        /// Start position and time of the current press, used to tell a tap from a drag.
        /// </summary>
        private Vector2 touch0StartPosition;
        private Vector2 touch0LastPosition;
        private float touch0StartTime;
        public bool lockMove = false;
        public float maxScale = 5;
        public float minScale = 1;
        /// <summary>
        /// Current uniform scale, set by SetScale and clamped to minScale..maxScale there.
        /// </summary>
        protected float currScale = 1;
        [Header("Tap")]
        [Tooltip("The maximum movement for a touch motion to be treated as a tap")]
        public float maxDistanceForTap = 40;
        [Tooltip("The maximum duration for a touch motion to be treated as a tap")]
        public float maxDurationForTap = 0.4f;
        /// <summary>
        /// Default bounds in world units; they are replaced by the milestone positions when
        /// milestones are assigned.
        /// </summary>
        public float boundMinX = -150;
        public float boundMaxX = 150;
        public float boundMinY = -150;
        public float boundMaxY = 150;
        /// <summary>
        /// Set once in Start: true off iOS and Android when a mouse is present.
        /// </summary>
        private bool canUseMouse = false;
        public float minCamSize = 1.2f;
        [Tooltip("The simulated pinch speed using the scroll wheel")]
        public float mouseScrollSpeed = 0.9f;
        [Space]
        [Header("mile stones for bounds ")]
        public CommonUnityEvents.Vector2Event onStartTouch;
        public CommonUnityEvents.Vector2Event onEndTouch;
        public CommonUnityEvents.Vector2Event onTap;
        public CommonUnityEvents.Vector2Event onSwipe;
        /// <summary>
        /// Starts true so the first LateUpdate clamps the starting position.
        /// </summary>
        private bool needCheckBounds = true;
        public Vector2 touchPosition {
            get {
                return touch0LastPosition;
            }
        }
        // Use this for initialization
        void Start() {
            currScale = target.localScale.x;

            canUseMouse = Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android && Input.mousePresent;
            // Clamps the starting scale into minScale..maxScale; e.g. 0.5 with minScale 1 becomes
            // 1.
            float scale = Mathf.Clamp(target.localScale.x, minScale, maxScale);
            target.localScale = new Vector3(scale, scale, scale);
            CalcBounds();
        }
        /// <summary>
        /// Takes world bounds from the milestone positions and then destroys the milestones, so
        /// they can be read only once. Only mile_stone_left is null-checked, so the other three
        /// must also be assigned.
        /// </summary>
        private void CalcBounds() {
            if (mile_stone_left != null) {
                boundMinX = mile_stone_left.transform.position.x;
                boundMaxX = mile_stone_right.transform.position.x;
                boundMinY = mile_stone_bottom.transform.position.y;
                boundMaxY = mile_stone_top.transform.position.y;

                Destroy(mile_stone_bottom.gameObject);
                Destroy(mile_stone_top.gameObject);
                Destroy(mile_stone_left.gameObject);
                Destroy(mile_stone_right.gameObject);

            }
            // Abs keeps width and height positive even if min and max are swapped.
            boundHeight = Math.Abs(boundMaxY - boundMinY);
            boundWidth = Math.Abs(boundMaxX - boundMinX);

        }
        // Update is called once per frame
        void Update() {
            // The input path depends only on canUseMouse, so a non-mobile device with a mouse
            // present never takes the touch path.
            if (canUseMouse) {
                UpdateWithMouse();
            }
            else {
                UpdateWithTouch();
            }
        }
        private void UpdateWithTouch() {
            int touchCount = Input.touches.Length;
            if (touchCount > 0) {
                // Any touch marks the bounds for checking in this frame's LateUpdate.
                needCheckBounds = true;
            }
            if (touchCount == 1) // Single touch: Handle tap and swipe
            {
                Touch touch0 = Input.touches[0];
                switch (touch0.phase) {
                    case TouchPhase.Began:
                        // A touch that starts outside the bounds leaves isTouching false, so no
                        // swipe or tap follows for that gesture.
                        if (!InputInBounds(touch0.position)) {
                            return;
                        }
                        touch0StartPosition = touch0.position;
                        touch0StartTime = Time.time;
                        touch0LastPosition = touch0StartPosition;
                        isTouching = true;
                        onStartTouch?.Invoke(touch0StartPosition);
                        break;
                    case TouchPhase.Moved:
                        // Handle swipe
                        touch0LastPosition = touch0.position;
                        // Moves with zero delta or without an accepted start are dropped, though
                        // touch0LastPosition is still updated above.
                        if (touch0.deltaPosition == Vector2.zero || !isTouching) {
                            return;
                        }
                        OnSwipe(touch0.deltaPosition);
                        break;
                    case TouchPhase.Ended:
                        // Handle tap
                        if (((Time.time - touch0StartTime) <= maxDurationForTap)
                            && Vector2.Distance(touch0.position, touch0StartPosition) <= maxDistanceForTap
                            && isTouching) {
                            // A tap needs at most maxDurationForTap seconds and maxDistanceForTap
                            // pixels of movement; with the defaults 0.4 and 40, a 0.3 s press that
                            // moves 25 px counts.
                            OnClick(touch0.position);
                        }
                        onEndTouch?.Invoke(touch0.position);
                        isTouching = false;
                        break;
                }
            }
            else if (touchCount == 2) // Double touch: Handle pinch and center
            {
                Debug.Log("touch count 2");
                var touch0 = Input.touches[0];

                var touch1 = Input.touches[1];
                // Only the first finger's position is checked against the bounds.
                if (InputInBounds(touch0.position)) {
                    Vector2 midPos = (touch0.position + touch1.position) / 2;
                    if (touch0.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Ended) {
                        return;
                    }
                    isTouching = true;
                    // The previous distance is rebuilt by subtracting each finger's delta; the
                    // ratio new/old drives the zoom, e.g. 100 to 120 gives 1.2 times the current
                    // scale.
                    float oldDistance = Vector2.Distance(touch0.position - touch0.deltaPosition, touch1.position - touch1.deltaPosition);
                    float newDistance = Vector2.Distance(touch0.position, touch1.position);
                    if (oldDistance != newDistance) {
                        OnPinch(midPos, oldDistance, newDistance);
                    }
                    return;
                }
            }
            else  // No touch
            {
                if (isTouching) {
                    // With no touches, onEndTouch fires once with the last known position if a
                    // gesture was active.
                    onEndTouch?.Invoke(touch0LastPosition);
                }
                isTouching = false;
            }
        }
        private bool InputInBounds(Vector2 pos) {
            // Converts through cam, so bounds are compared in world units and cam must be
            // assigned.
            Vector2 input = cam.ScreenToWorldPoint(pos);
            if (boundMinX > input.x || input.x > boundMaxX) {
                return false;
            }
            if (boundMinY > input.y || input.y > boundMaxY) {
                return false;
            }
            return true;
        }
     
        private void UpdateWithMouse() {
            Vector2 midPos;
            float oldDistance = 1, newDistance = 1;
            // A press counts only inside the bounds; holding and releasing then act only while
            // isTouching is set.
            if (Input.GetMouseButtonDown(0) && InputInBounds(Input.mousePosition)) {
                touch0StartPosition = Input.mousePosition;
                touch0StartTime = Time.time;
                touch0LastPosition = touch0StartPosition;
                isTouching = true;
                onStartTouch?.Invoke(Input.mousePosition);
            }
            if (Input.GetMouseButton(0) && isTouching) {
                // Delta is in screen pixels since the previous frame.
                Vector2 delta = (Vector2)Input.mousePosition - touch0LastPosition;
                touch0LastPosition = Input.mousePosition;
                if (delta != Vector2.zero) {
                    OnSwipe(delta);
                }
                isDragging = true;
            }
            if (Input.GetMouseButtonUp(0) && isTouching) {
                if (((Time.time - touch0StartTime) <= maxDurationForTap)
                    && Vector2.Distance(Input.mousePosition, touch0StartPosition) <= maxDistanceForTap) {
                    OnClick(Input.mousePosition);
                }
                onEndTouch?.Invoke(Input.mousePosition);
                isTouching = false;
            }
            if (Input.mouseScrollDelta.y != 0) {
                if (InputInBounds(Input.mousePosition)) {
                    midPos = Input.mousePosition;
                    Debug.Log("mid touch " + midPos.x + " , " + midPos.y);
                    oldDistance = 1f;
                    // Scrolling down passes 1/mouseScrollSpeed and scrolling up passes
                    // mouseScrollSpeed; with 0.9, down multiplies the scale by about 1.11 and up
                    // by 0.9.
                    newDistance = Input.mouseScrollDelta.y < 0 ? 1 / mouseScrollSpeed : mouseScrollSpeed;
                    OnPinch(midPos, oldDistance, newDistance);
                }
            }
            mouseLastFramePosition = Input.mousePosition;
        }
        /// <summary>
        /// Clamps to minScale..maxScale and stores the result in currScale at once, even when a
        /// DOTween tween then animates the scale over tweenTime seconds.
        /// </summary>
        public virtual void SetScale(float value,float tweenTime) {
            var scale = Mathf.Clamp(value, minScale, maxScale);
            currScale = scale;
            if(tweenTime==0) {
                target.localScale = new Vector3(currScale, currScale, currScale);
            }
            else {
                target.DOScale(currScale, tweenTime);
            }
        }
        /// <summary>
        /// Zooms about the screen center to an absolute scale by passing scaleVal/currScale as the
        /// ratio; e.g. currScale 2 and scaleVal 3 give a ratio of 1.5.
        /// </summary>
        public void ScaleRelCenter(float scaleVal, float tweenTime = 0) {
            var pos = new Vector2(Screen.width / 2, Screen.height / 2);
            var oldDistance = 1f;
            var newDistance = scaleVal / currScale;
            OnPinch(pos, oldDistance, newDistance, tweenTime);
        }
        /// <summary>
        /// Zooms about a screen point: after rescaling, it shifts the target by the size growth
        /// times the point's offset fraction from the target's position, so that point stays in
        /// place on screen.
        /// </summary>
        private void OnPinch(Vector2 midPoint, float oldDistance, float newDistance, float tweenTime=0) {
            var cSize = contentSize;
            // A zero or negative content size, as the base class reports, stops the pinch before
            // anything changes.
            if(cSize.x <= 0 || cSize.y<=0) {
                return;
            }
            Vector3 midPointInWorld = cam.ScreenToWorldPoint(midPoint);  // Seçilen noktanın sahnedeki mutlak konumu
            Transform cameraTransform = transform;
            Vector3 midPosRelCamAsSceen = midPointInWorld - cameraTransform.position;
            var camWidth = cSize.x /currScale;
            var camHeight = cSize.y / currScale;

            var sceenWidth = cSize.x;
            var sceenHeight = cSize.y;
            var percentX = midPosRelCamAsSceen.x / sceenWidth;
            var percentY = midPosRelCamAsSceen.y / sceenHeight;
            mile_stone_middle.transform.SetParent(this.transform);

            float newScale = currScale * newDistance / oldDistance;
            SetScale(newScale, tweenTime);

            float hh_s = camHeight * currScale;
            float hw_s = camWidth * currScale;
            float dHeight = hh_s - sceenHeight;
            float dWidth = hw_s - sceenWidth;
            var oldPos = target.position;
            // E.g. content width 100, scale 1 to 2 and a point 25 right of the position give
            // percentX 0.25 and dWidth 100, so the target moves left 25, back under the point.
            Vector3 offset = new Vector3(dWidth * percentX,dHeight *percentY);
            Vector3 newPos = oldPos - offset;  
            newPos.z = oldPos.z;
            // With lockMove the scale still changes but the position does not.
            if (!lockMove) {
                target.position = newPos;
                OnPositionChanged(target.position);
            }
        }
         Vector2 mouseLastFramePosition;
        [HideInInspector]
        public Vector2 lastTabScreenPosition;
        /// <summary>
        /// Converts the pixel delta to world units as the difference of two screen points, then
        /// adds it to localPosition.
        /// </summary>
        private void OnSwipe(Vector2 deltaPosition) {
            if (!lockMove) {
                onSwipe?.Invoke(deltaPosition);
                Vector3 delta = cam.ScreenToWorldPoint(deltaPosition) - cam.ScreenToWorldPoint(Vector2.zero);
                var m_targetPosition = target.localPosition + delta;
                target.localPosition = m_targetPosition;
                OnPositionChanged(target.position);
            }
        }
        /// <summary>
        /// Runs the bounds clamp at most once per frame, after Update's moves.
        /// </summary>
        private void LateUpdate() {
            if (needCheckBounds) {
                CheckInBounds();
                needCheckBounds = false;
            }
        }
        public Transform target {
            get { return this.transform; }
        }
        /// <summary>
        /// Treats target.position as the content center. Narrower content keeps both edges inside
        /// the bounds, and wider content keeps the bounds covered. E.g. bounds -150..150 and
        /// content 200 wide centered at 100 moves the center to 50.
        /// </summary>
        void CheckInBounds() {
            if (lockMove) {
                return;
            }
            var cSize = contentSize;
            var contentsWidth = cSize.x;
            var contentHeight = cSize.y;
            var halfContentWidth = contentsWidth / 2;
            var halfContentHeight = contentHeight / 2;
            Vector3 oldPos = target.position;
            Vector3 tarPos = target.position;
            float oldlefContentSide = tarPos.x - halfContentWidth;//contentleftBound
            // oldTopContentSide holds the lower y edge and oldBottomContentSide the upper one.
            float oldTopContentSide = tarPos.y - halfContentHeight;
            float oldRightContentSide = tarPos.x + halfContentWidth;
            float oldBottomContentSide = tarPos.y + halfContentHeight;
            if (contentsWidth < boundWidth) {
                if (oldlefContentSide < boundMinX) {
                    tarPos.x = boundMinX + halfContentWidth;
                }
                else if (oldRightContentSide > boundMaxX) {
                    tarPos.x = boundMaxX - halfContentWidth;
                }
            }
            else {
                if (oldlefContentSide > boundMinX) {
                    tarPos.x = boundMinX + halfContentWidth;
                }
                else if (oldRightContentSide < boundMaxX) {
                    tarPos.x = boundMaxX - halfContentWidth;
                }
            }
            if (contentHeight < boundHeight) {
                if (oldTopContentSide < boundMinY) {
                    tarPos.y = boundMinY + halfContentHeight;
                }
                else if (oldBottomContentSide > boundMaxY) {
                    tarPos.y = boundMaxY - halfContentHeight;
                }
            }
            else {
                if (oldTopContentSide > boundMinY) {
                    tarPos.y = boundMinY + halfContentHeight;
                }
                else if (oldBottomContentSide < boundMaxY) {
                    tarPos.y = boundMaxY - halfContentHeight;
                }
            }
            // Writes the position only when a correction was made.
            if (tarPos.x != oldPos.x || tarPos.y != oldPos.y) {
                target.position = tarPos;
            }
        }

        /// <summary>
        /// Only schedules the clamp; the position argument is not read.
        /// </summary>
        private void OnPositionChanged(Vector3 position) {
            needCheckBounds = true;
        }

        /// <summary>
        /// Records the screen position and sends the world point to onTap only when onTap is not
        /// null.
        /// </summary>
        private void OnClick(Vector2 position) {
            if (onTap != null) {
                lastTabScreenPosition = position;
                var mWorld = cam.ScreenToWorldPoint(position);
                onTap.Invoke(mWorld);
            }
        }

        /// <summary>
        /// The base returns zero, which OnPinch treats as having no content; subclasses override
        /// it.
        /// </summary>
        public virtual Vector2 contentSize {
            get {
                return Vector2.zero;
            }
        }
    }
}
