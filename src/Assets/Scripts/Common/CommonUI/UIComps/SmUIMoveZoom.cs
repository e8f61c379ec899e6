/*
 * Pans and zooms a content RectTransform inside a viewport RectTransform from mouse or touch
 * input. Update takes the mouse path on platforms other than Android and iPhone when a mouse is
 * present, and the touch path otherwise. Both paths turn input into OnSwipe drags, OnPinch zooms
 * about the pinch or cursor point and OnClick taps, and raise the Vector2 events. Moves go through
 * SetTargetAnchor, which caches the position and flags a bounds check that LateUpdate runs once
 * before clearing the flag. Start prepares the viewport bounds and minScale that the later steps
 * read.
 */
using Assets.Scripts.Common.Events.CommonUnityEvents;
using UnityEngine;

namespace Assets.Scripts.Common.CommonUI.UIComps
{
    public class SmUIMoveZoom : MonoBehaviour
    {

        #region Properties

        /// <summary>
        /// The maximum scale
        /// </summary>
        public float maxScale = 5;

        /// <summary>
        /// The minimum scale
        /// </summary>
        public float minScale = 1;

        /// <summary>
        /// Current scale factor
        /// </summary>
        public float currScale = 1;

        /// <summary>
        /// Is the user currently touching the controlled area?
        /// </summary>
        public bool isTouching { get; private set; }

        /// <summary>
        /// Currently is dragging
        /// </summary>
        public bool isDragging { get; private set; }

        /// <summary>
        /// Touch position
        /// </summary>
        public Vector2 touchPosition { get { return touch0LastPosition; } }

        #endregion

        #region Properties - Boundaries

        /// <summary>
        /// Protected so subclasses can set it and suspend all input handling in Update; flagged
        /// bounds checks in LateUpdate still run.
        /// </summary>
        protected bool _lockUpdate;

        
       /// <summary>
       /// scrollRect is the viewport: its rect gives the bounds, the hit test for input and the
       /// local space for converted points. scrollContent is the object that gets moved and scaled.
       /// </summary>
       public RectTransform scrollRect;
      public   RectTransform scrollContent;
        

        /// <summary>
        /// Viewport size copied from scrollRect in CalcBounds; CheckInBounds compares it with
        /// contentSize to choose how to clamp.
        /// </summary>
        float boundWidth;
        float boundHeight;

        [Header("Tap")]
        [Tooltip("The maximum movement for a touch motion to be treated as a tap")]
        public float maxDistanceForTap = 40.0f;

        [Tooltip("The maximum duration for a touch motion to be treated as a tap")]
        public float maxDurationForTap = .4f;
        public float contentWidth ;
        public float contentHeight;

        [Tooltip("The controlled camera, ignored of controlCamera=false")]
        public Camera targetCam;

        [Header("Bounds")]
        [Tooltip("Is the camera bound to an area?")]
        public bool useBounds;
        /// <summary>
        /// Overwritten from scrollRect's rect in Start, so values set here only hold until then.
        /// </summary>
        public float boundMinX = -150;
        public float boundMaxX = 150;
        public float boundMinY = -150;
        public float boundMaxY = 150;

        public float minCamSize = 1.2f;

        #endregion

        #region Timing touch

        /// <summary>
        /// The position where the touch started
        /// </summary>
        private Vector2 touch0StartPosition;

        /// <summary>
        /// The last GetTouches position
        /// </summary>
        private Vector2 touch0LastPosition;

        /// <summary>
        /// the time we start touching
        /// </summary>
        private float touch0StartTime;

        #endregion

        #region Moving

        /// <summary>
        /// Can the camera be moved by user?
        /// </summary>
        public bool lockMove = false;

        #endregion


        #region zooming & scaling

        /// <summary>
        /// Can we use the mouse as touch input?
        /// </summary>
        private bool canUseMouse;


        ///<summary>
        ///The simulated pinch speed using the scroll wheel
        ///</summary>
        [Tooltip("The simulated pinch speed using the scroll wheel")]
        public float mouseScrollSpeed = 0.9f;

        /// <summary>
        /// Last position passed to SetTargetAnchor. CheckInBounds reads this instead of
        /// target.anchoredPosition, and it stays (0,0) until the first SetTargetAnchor call.
        /// </summary>
        private Vector2 currAnchorPos;

        #endregion


        #region mile stones for bounds
        
       [Space]
       [Header("mile stones for bounds ")]
       public 
            Vector2Event onStartTouch;

        public 
            Vector2Event onEndTouch;

        public 
            Vector2Event onTap;
        public 
          Vector2Event onSwipe;

        private Vector2 mouseLastFramePosition = new Vector2();

        /// <summary>
        /// Screen position of the latest tap, stored by OnClick before the point is converted to
        /// viewport space.
        /// </summary>
        [HideInInspector] public Vector2 lastTabScreenPosition;
        #endregion



        #region Initialization

        private void Start()
        {
            currScale = target.localScale.x;
            
            canUseMouse = UnityEngine.Application.platform != RuntimePlatform.Android
                          && UnityEngine.Application.platform != RuntimePlatform.IPhonePlayer
                          && UnityEngine.Input.mousePresent;
            CalcBounds();
            // contentSize already includes the content's scale, so currScale cancels out and each
            // ratio is viewport size over unscaled content size. For example, an 800x600 viewport
            // with 1600x900 content gives 0.5 and about 0.667.
            var minXScale = (currScale * boundWidth) / contentSize.x;
            var minYScale = (currScale * boundHeight) / contentSize.y;

            // The smaller ratio is the largest scale at which the whole content fits the viewport:
            // 0.5 in the example, giving 800x450. This replaces any minScale set in the Inspector,
            // and the content starts at this scale.
            minScale = Mathf.Min(minXScale, minYScale);

            SetTargetScale(minScale );

            // Hook for subclasses, called once the bounds and initial scale are in place.
            VirtualStart();
        }

        protected virtual void VirtualStart()
        {
        }

        private void CalcBounds()
        {
            // The bounds are in scrollRect's own local space, the same space ConvertPos maps
            // screen points into.
            Rect r = scrollRect.rect;

            boundMinX = r.xMin;
            boundMaxX = r.xMax;
            boundMinY = r.yMin;
            boundMaxY = r.yMax;
            boundHeight = r.height;
            boundWidth = r.width;
        }

        #endregion

        #region Listen and handle raw mouse and touch input

        /// <summary>
        /// Listen to and respond to raw mouse and touch input
        /// </summary>
        private void Update()
        {
            if (_lockUpdate) return;

            // The mouse and touch paths never both run in one frame; canUseMouse is fixed in
            // Start.
            if (canUseMouse)
            {
                UpdateWithMouse();
                return;
            }

            UpdateWithTouch();
        }

         
        void UpdateWithTouch()
        {
            // Any touch flags a bounds check, even one outside the viewport.
            int touchCount = Input.touches.Length;
            if(touchCount > 0)
            {
                needCheckBounds = true;
            }


            switch (touchCount)
            {

                #region sigle touch

                case 1:
                    // Handle single-touch input (e.g. rotating & swiping)
                    UnityEngine.Touch touch = Input.touches[0];
                    // Stationary and Canceled phases are not handled here. A canceled touch stays
                    // active until a frame with zero, or three or more, touches reaches the
                    // default branch.
                    switch (touch.phase)
                    {
                        #region TouchPhase began

                        case TouchPhase.Began:
                            // A touch that begins outside scrollRect leaves isTouching false, so
                            // its moves do not drag and its release cannot count as a tap.
                            if (InputInBounds(touch.position))
                            {
                                {

                                    this.touch0StartPosition = touch.position;
                                    this.touch0StartTime = Time.time;

                                    // Overwrite the last raw touch position 
                                    this.touch0LastPosition = this.touch0StartPosition;
                                    isTouching = true;

                                    if (onStartTouch != null)
                                    {

                                        onStartTouch.Invoke(touch0StartPosition);
                                    }

                                }
                            }
                            break;

                        #endregion

                        #region TouchPhse Moved
                        // Cases where the finger is moving left/right or up/down

                        case TouchPhase.Moved:

                            // Update internal values on every valid/accepted move event
                            touch0LastPosition = touch.position;

                            if (touch.deltaPosition != Vector2.zero && isTouching)
                            {
                                OnSwipe(touch.deltaPosition);
                            }
                            break;

                        #endregion

                        #region TouchPhase end

                        case TouchPhase.Ended:
                            
                           
                            // Tap rule: released within maxDurationForTap seconds and within
                            // maxDistanceForTap pixels of the start. With the defaults, a 0.3 s
                            // touch that moved 25 px is a tap, and one that moved 50 px is not.
                            if (Time.time - this.touch0StartTime <= this.maxDurationForTap &&
                                   Vector2.Distance(touch.position, this.touch0StartPosition) <= this.maxDistanceForTap
                                   && isTouching)
                            {
                                OnClick(touch.position);
                            }
                            
                            // onEndTouch fires on every Ended phase, including for touches that
                            // began outside the viewport.
                            if(onEndTouch!=null)
                            {
                                onEndTouch.Invoke(touch.position);
                            }

                            isTouching = false;
                            break;

                        #endregion

                    }
                    break;

                #endregion

                #region two fingers touch

                case 2:
                    Debug.Log("touch count 2");
                    UnityEngine.Touch touch_1 = Input.touches[0];
                    UnityEngine.Touch touch_2 = Input.touches[1];

                    // Only the first finger is hit-tested; the second one may lie outside
                    // scrollRect.
                    if (InputInBounds(touch_1.position))
                    {
                        Vector2 _midTouchPosition = (touch_1.position + touch_2.position) / 2;

                        // When either finger lifts, the whole update returns and no pinch happens
                        // that frame.
                        if (
                           touch_1.phase == TouchPhase.Ended ||
                           touch_2.phase == TouchPhase.Ended
                           )
                        {
                            return;
                        }


                        isTouching = true;

                        // The previous-frame distance is rebuilt from each finger's position minus
                        // its deltaPosition, so new/old scales by the change since the last frame.
                        float oldDistance = Vector2.Distance(touch_1.position - touch_1.deltaPosition,
                                                                touch_2.position - touch_2.deltaPosition);
                        float newDistance = Vector2.Distance(touch_1.position, touch_2.position);
                        if (oldDistance != newDistance)
                        {
                            OnPinch(_midTouchPosition, oldDistance, newDistance);
                        }


                    }

                    break;

                #endregion

                default:

                    // Zero touches, or three or more, end an active touch and report the last
                    // single-finger position.
                    if (isTouching)
                    {
                        if (onEndTouch != null)
                        {
                            onEndTouch.Invoke(touch0LastPosition);
                        }

                        isTouching = false;

                    }
                    break;
            }
        }
        /// <summary>
        /// Is input inside of the bounds area?
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        bool InputInBounds(Vector2 pos)
        {
            // targetCam must be the canvas's camera, or null for a Screen Space Overlay canvas,
            // for the hit test to match what is drawn.
            return RectTransformUtility.RectangleContainsScreenPoint(scrollRect, pos,targetCam);
        }

        /// <summary>
        /// Listen to and respond to raw mouse input
        /// </summary>
        private void UpdateWithMouse()
        {
            // Only respond to mouse input if the mouse is/was over the controlled area
            if (!InputInBounds(Input.mousePosition))
            {
                // Resets internal state. Tidier would be to use OnMouseEnter and OnMouseExit.
                if (this.isTouching)
                {
                    // Leaving the area ends the press silently, without onEndTouch or a tap.
                    isTouching = false;
                }
                return;
            }

            // React to mouse down option
            if (Input.GetMouseButtonDown(0))
            {
                needCheckBounds = true;

                this.touch0StartPosition = Input.mousePosition;
                this.touch0StartTime = Time.time;

                // Overwrite the last raw touch position as normally a finger 
                // touches and after moving leaves the screen and the last position 
                // is already a few pixels away from touch0StartPosition 
                this.touch0LastPosition = this.touch0StartPosition;
                isTouching = true;

                if (onStartTouch != null)
                {

                    onStartTouch.Invoke(Input.mousePosition);
                }
            }

            // React to mouse move option 
            if (Input.GetMouseButton(0) && isTouching)
            {
                needCheckBounds = true;

                // On the press frame this block also runs, but touch0LastPosition was just set to
                // the cursor, so the delta is zero and no swipe happens.
                Vector2 deltaPosition = ((Vector2)Input.mousePosition - this.touch0LastPosition);
                this.touch0LastPosition = Input.mousePosition;

                if (deltaPosition != Vector2.zero)
                {
                    OnSwipe(deltaPosition);
                }
                isDragging = true;
            }

            // React to mouse up option
            if (UnityEngine.Input.GetMouseButtonUp(0) &&
                isTouching)
            {

                needCheckBounds = true;


                // Same tap rule as the touch path, measured in screen pixels from the press
                // position.
                if (Time.time - this.touch0StartTime <= this.maxDurationForTap &&
                    Vector2.Distance(Input.mousePosition, this.touch0StartPosition) <= this.maxDistanceForTap
                    )
                {
                    OnClick(Input.mousePosition);
                }
                
                if (onEndTouch != null)
                {
                    onEndTouch.Invoke(Input.mousePosition);
                }

                isTouching = false;
            }

            // React to scroll option
            if (Input.mouseScrollDelta.y != 0 && InputInBounds(Input.mousePosition))
            {
                needCheckBounds = true;
                var midTouchPosition = (Vector2)Input.mousePosition;

                Debug.Log("mid touch " + midTouchPosition.x + " , " + midTouchPosition.y);
                // Scrolling down gives 1/mouseScrollSpeed and scrolling up gives mouseScrollSpeed.
                // With 0.9, each step multiplies the scale by about 1.11 or by 0.9 before
                // clamping.
                float newDist = (Input.mouseScrollDelta.y < 0) ? 1 / mouseScrollSpeed : mouseScrollSpeed;
                // Passing 1 as the old distance makes OnPinch use newDist directly as the scale
                // factor.
                OnPinch(midTouchPosition, 1, newDist);
            }
            mouseLastFramePosition = Input.mousePosition;
        }

        /// <summary>
        /// Helper function to convert a screen pixel to a local location in the scroll rect
        /// </summary>
        private Vector3 ConvertPos(Vector2 pos)
        {
            Vector2 localpos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(scrollRect, pos, targetCam, out localpos);
            return localpos;
        }

        private Vector3 ConvertPos(Vector2 pos, RectTransform relTo)
        {
            Vector2 localpos2;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(relTo, pos, targetCam, out localpos2);

            return localpos2;

        }
        #endregion



        #region Process Touch Input

        /// <summary>
        /// Zoom depending on the user pinching in/out
        /// </summary>
        /// <param name="midPoint"></param>
        /// <param name="oldDistance"></param>
        /// <param name="newDistance"></param>
        private void OnPinch(Vector3 midPoint,
            float oldDistance,
            float newDistance)
        {

            var pos = ConvertPos(midPoint, scrollRect);

            Vector3 offset1 = Vector3.zero;

            // Subtracting the content's anchored position turns the pinch point from viewport
            // space into a point relative to the content's anchor.
            offset1 = (Vector3)scrollContent.anchoredPosition * -1;

            var finalPos = pos + offset1;

            Vector2 sizeC1 = contentSize;

            // Dividing by the old currScale, before it changes below, gives the unscaled content
            // size. sizeC1 also keeps the pre-zoom size, so the order of these lines matters.
            float width = sizeC1.x / this.currScale;
            float height = sizeC1.y / this.currScale;

            float sizeOldW = sizeC1.x;
            float sizeOldH = sizeC1.y;

            // Fraction of the old content size at the pinch point, used to share out the size
            // change; 250 on content 1000 wide gives 0.25.
            float percentX = finalPos.x / sizeOldW;
            float percentY = finalPos.y / sizeOldH;

            float newScale = this.currScale * newDistance / oldDistance;

            // Clamped to the range minScale to maxScale, so the shift below uses the clamped
            // scale.
            newScale = Mathf.Clamp(newScale, this.minScale, this.maxScale);
            this.currScale = newScale;

            SetTargetScale(this.currScale);

            float sizeNewH = height * this.currScale;
            // Width takes the size change directly; height computes the new size here and
            // subtracts on the next line. Both end up as new minus old.
            float sizeNewW = (width * this.currScale) - sizeOldW;
            float difH = sizeNewH - sizeOldH;

            Vector2 currPos = target.anchoredPosition;
            Vector3 diff = new Vector3(sizeNewW * percentX, difH * percentY);
            // Example: content 1000 wide at scale 1, percentX 0.25, scale doubled to 2. The width
            // grows by 1000, so the content moves 250 to the left.
            Vector3 newPos = (Vector3)currPos - diff;

            // With lockMove set, the scale still changes but the content is not shifted.
            if(!lockMove)
                SetTargetAnchor(newPos);
        }

        public virtual void SetTargetScale(float scale)
        {
            target.localScale = new Vector3(scale, scale, scale);
            // Keeps currScale in step with the transform, so later pinches start from any scale
            // set here.
            currScale = scale;
        }
        /// <summary>
        /// Set the controlled image position to the location of the touch action
        /// </summary>
        public virtual void SetTargetAnchor(Vector2 pos)
        {
            target.anchoredPosition = pos;
            // currAnchorPos is the position CheckInBounds clamps, and OnPositionChanged flags that
            // check for this frame's LateUpdate.
            currAnchorPos = pos;
            OnPositionChanged(pos);
        }

        /// <summary>
        /// Update location of the image when the user swipes their finger (in any direction)
        /// </summary>
        /// <param name="deltaPosition"></param>
        private void OnSwipe(Vector2 deltaPosition)
        {
            

            if (!lockMove)
            {
                // onSwipe gets the raw screen delta and fires only while moving is allowed.
                if (onSwipe != null)
                {
                    onSwipe.Invoke(deltaPosition);
                }
                // The screen delta is converted by mapping both it and the origin into viewport
                // space and subtracting. This applies the canvas scale and camera but drops the
                // position offset.
                Vector3 localDelta = ConvertPos(deltaPosition) - ConvertPos(Vector2.zero);
                var newPos = target.anchoredPosition + (Vector2)localDelta;
                SetTargetAnchor(newPos);
            }

        }

        #endregion

        #region Boundaries
        private void LateUpdate()
        {
              if(needCheckBounds)
              {
                // CheckInBounds can call SetTargetAnchor and set the flag again; clearing it
                // afterwards stops the check from rerunning next frame.
                CheckInBounds();
                needCheckBounds = false;
              }
        }
        /// <summary>
        /// Starts true, so the first LateUpdate runs one clamp.
        /// </summary>
        private bool needCheckBounds = true;



        public RectTransform target {get{ return scrollContent; } 
        }
        /// <summary>
        /// Treats currAnchorPos as the content's centre, with half of contentSize on each side, and
        /// compares the edges with the viewport bounds on each axis.
        /// </summary>
        private void CheckInBounds()
        {
            if(lockMove)
                return;
           
            Vector2 sizeTarget = contentSize;

            float halfContentW = sizeTarget.x / 2;
            float halfContentH = sizeTarget.y / 2;

            Vector2 pos = currAnchorPos;
            Vector2 currPos = new Vector2(pos.x, pos.y);

            float starX = currPos.x - halfContentW;
            float starY = currPos.y - halfContentH;
            float endX  = currPos.x + halfContentW;
            float endY  = currPos.y + halfContentH;

            #region X
            // width kucuk ise
            if (sizeTarget.x < boundWidth)
            {
                // Content smaller than the viewport is kept fully inside. With bounds -400..400,
                // content 600 wide at x 200 ends at 500, so x becomes 400 - 300 = 100.
                if (starX < boundMinX)
                {
                    currPos.x = boundMinX + halfContentW;
                }
                else if (endX > boundMaxX)
                {
                    currPos.x = boundMaxX - halfContentW;
                }
            }
            else
            {
                // width buyuk 
                if (starX > boundMinX)
                {
                    // Larger content must cover the viewport with no gap. Content 1000 wide at x
                    // 200 has its left edge at -300, inside -400, so x becomes -400 + 500 = 100.
                    currPos.x = boundMinX + halfContentW;
                }
                else if (endX < boundMaxX)
                {
                    currPos.x = boundMaxX - halfContentW;
                }
            }

            #endregion

            #region Y

            // The same two rules apply on the vertical axis.
            if (sizeTarget.y < boundHeight)
            {
                if (starY < boundMinY)
                {
                    currPos.y = boundMinY + halfContentH;
                }
                else if (endY > boundMaxY)
                {
                    currPos.y = boundMaxY - halfContentH;
                }
            }
            else
            {
                // height buyuk 
                if (starY > boundMinY)
                {
                    currPos.y = boundMinY + halfContentH;
                }
                else if (endY < boundMaxY)
                {
                    currPos.y = boundMaxY - halfContentH;
                }
            }
            #endregion

            if (currPos.x != pos.x || currPos.y != pos.y)
            {
                SetTargetAnchor(currPos);
            }
          
        }

        /// <summary>
        /// Every anchored-position change comes through here, so any move is clamped in the same
        /// frame's LateUpdate.
        /// </summary>
        void OnPositionChanged(Vector3 position)
        {
            needCheckBounds = true;
        }

        #endregion
        protected virtual void SetScale(float scale)
        {
        }

        /// <summary>
        /// Triggered on a valid/accepted click of the mouse or a tap of a finger.
        /// </summary>
        /// <param name="position"></param>
        private void OnClick(Vector2 position)
        {
            if (onTap != null)
            {
                // The screen position is stored and converted only when onTap is assigned.
                lastTabScreenPosition = position;

                // onTap receives the tap in scrollRect's local space, not in screen pixels.
                Vector3 ss = ConvertPos(position);

                onTap.Invoke(ss);
            }
        }

        public virtual Vector2 contentSize
        {
            get {
                // Uses the x scale for both axes; SetTargetScale sets the same value on all three
                // axes.
                return this.scrollContent.rect.size * scrollContent.localScale.x;
            }
        }

        public Vector3 pinchOffset = Vector3.zero;
    }
}
