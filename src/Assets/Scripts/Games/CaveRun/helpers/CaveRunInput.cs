/*
 * Turns pointer input into jump events on the static onJump subject: Start on press, Progress on
 * each later frame the pointer stays down, and End on release or once the hold reaches 1.2 s.
 * Awake creates the subject and picks mouse or touch handling once, so subscribers must attach
 * after Awake. Destroying the component disposes the subject and sets it to null.
 */
using Assets.Scripts.Common.CommonComps.MiscComps;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Games.CaveRun.helpers
{
    public class CaveRunInput : SmObservableTriggerBase
    {
        public static Subject<CaveJumpInputState> onJump;
        private bool _isDown;
        private float _jumpStartTime;
        private float maxDownDuration = 1.2f;
        private float _downDuration;
        /// <summary>
        /// _endSend makes End fire at most once per press, whether the timeout or the release comes
        /// first.
        /// </summary>
        private bool _endSend;

        private bool _canUseMouse;

        public bool ignoreUI;

        void Update()
        {
            if (_canUseMouse)
            {
                HandleClickWithMouse();
            }
            else
            {
                HandleClickWidthTouch();
            }
        }

        /// <summary>
        /// Reads only the first touch; a new Began is ignored while a press is still active.
        /// </summary>
        private void HandleClickWidthTouch()
        {
            if (Input.touches.Length > 0)
            {
                var t = Input.touches[0];
                switch (t.phase)
                {
                    case TouchPhase.Began:
                        if (!_isDown)
                        {
                            OnPointerDown();
                        }
                        break;
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary:
                        if (_isDown)
                        {
                            UpdateJumpProgress();
                        }
                        break;
                    case TouchPhase.Ended:
                        if (_isDown)
                        {
                            OnPointerUp();
                        }
                        break;
                }

            }
        }

        private void HandleClickWithMouse()
        {
            // The return skips Progress on the pressing frame, so the first Progress arrives one
            // frame later.
            if (Input.GetMouseButtonDown(0) && !_isDown)
            {
                OnPointerDown();
                return;
            }
            if (Input.GetMouseButton(0))
            {
                if (_isDown)
                {
                    UpdateJumpProgress();
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (_isDown)
                {
                    OnPointerUp();
                }
            }
        }

        /// <summary>
        /// Accumulates hold time. At 60 fps about 71 Progress events pass before the 1.2 s limit
        /// sends End; after that _isDown is false and nothing more is sent until a new press.
        /// </summary>
        private void UpdateJumpProgress()
        {
            _downDuration += Time.deltaTime;
            if (_downDuration < maxDownDuration)
            {
                onJump.OnNext(CaveJumpInputState.Progress);
            }
            else
            {
                TriggerEnd();
            }
        }

        public bool IsPointerOverUIObject()
        {
            return false;
        }

        public void OnPointerDown()
        {
            _isDown = true;
            _endSend = false;
            _jumpStartTime = Time.time;
            _downDuration = 0;
            onJump.OnNext(CaveJumpInputState.Start);
        }

        public void OnPointerUp()
        {
            TriggerEnd();
        }


        private void TriggerEnd()
        {
            if (!_endSend)
            {
                _isDown = false;
                _downDuration = 0;
                onJump.OnNext(CaveJumpInputState.End);
                _endSend = true;
            }
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            if (onJump != null)
            {
                onJump.Dispose();
                onJump = null;
            }
        }

        protected override void RaiseOnStart()
        {
        }

        protected override void RaiseOnAwake()
        {
            onJump = new Subject<CaveJumpInputState>();
            // Mouse handling is chosen on non-Android, non-iPhone platforms that have a mouse; all
            // others use touch.
            _canUseMouse = Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer && Input.mousePresent;

        }
    }
}
