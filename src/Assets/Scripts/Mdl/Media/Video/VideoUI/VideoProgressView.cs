/*
 * Seek bar. Playback code writes value, which is ignored while the user drags, and a drag reports
 * its final ratio through onValueChanged on release. A press sets _isDown. Each Update then maps
 * the mouse or single-touch position along holderRect to a 0–1 ratio and moves the fill until
 * release. VideoBaseUIView reads _isDown to pause auto-hide and to ignore background clicks.
 */
using System;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI
{
    public class VideoProgressView : MonoBehaviour, IPointerDownHandler
    {
        public Action<float> onValueChanged;
        float _ratio;
        float xScale = 1;
        public RectTransform fillRect;
        public RectTransform bgRect;
        public RectTransform holderRect;

        public RectTransform stopperRect;

        public CanvasGroup stopperCG;
        public bool _isDown;

        void Awake()
        {

        }

        void Start()
        {
            // Local x is measured from the holder's pivot, and these limits are half its width on
            // either side.
            minLimitSize = holderRect.rect.width / -2;
            maxLimitSize = holderRect.rect.width / 2;
        }
        float minLimitSize;
        float maxLimitSize;
        public float value
        {
            get{ return _ratio; }
            // Writes made during a drag are dropped, so the dragged ratio stands until release.
            set {
                if (!_isDown) {
                    SetRatio(value);
                }
            }
        }

        public void SetRatio(float ratio)
        {
            // The unclamped input is compared, then stored clamped to 0..1. The fill is drawn by
            // moving the fill rect's right anchor.
            if (ratio != _ratio) {
                _ratio = Mathf.Clamp01(ratio) ;
                fillRect.anchorMax = new Vector2(_ratio, 1);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _isDown = true;
        }

        private void Update()
        {
            if (_isDown)
            {
              
                // Recomputed each frame so a resized holder still maps correctly.
                minLimitSize = holderRect.rect.width / -2;
                maxLimitSize = holderRect.rect.width / 2;


                Vector2 screenPos ;
                if (Input.mousePresent)
                {
                    screenPos = Input.mousePosition;
                    if (Input.GetMouseButtonUp(0)){
                        TouchUpAction() ;
                    }
                } else
                {
                    // Without a mouse, two or more fingers skip the frame, and zero fingers ends
                    // the drag.
                    int touchCount = UnityEngine.Input.touches.Length;

                    if (touchCount == 1)
                    {
                        Touch touch1 = UnityEngine.Input.touches[0];

                        screenPos = touch1.position;

                        if (touch1.phase == TouchPhase.Ended)
                        {
                            TouchUpAction();
                        }
                    } else
                    {
                        if (touchCount == 0) {
                            TouchUpAction();
                        }
                        return;
                    }
                }

                Vector2 lPos;

                // A null camera is what Unity expects for a Screen Space - Overlay canvas.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(holderRect, screenPos, null, out lPos);

                // Clamped x is shifted into the 0..width range. For example, with width 400 and
                // pointer at local x 50, the result is 50 + 200 = 250, and the ratio is 250/400 =
                // 0.625.
                var limitedPointer =  Mathf.Clamp(lPos.x, minLimitSize  , maxLimitSize)  + maxLimitSize;


                var ratio = limitedPointer / holderRect.rect.width     ;

                SetRatio(ratio);
            }
        }

        /// <summary>
        /// Guarded, so the callback fires once per drag.
        /// </summary>
        void TouchUpAction()
        {
            if (_isDown)
            {
                _isDown = false;
                if (onValueChanged != null)
                {
                    onValueChanged(this._ratio);
                }
            }
        }
    }

}
