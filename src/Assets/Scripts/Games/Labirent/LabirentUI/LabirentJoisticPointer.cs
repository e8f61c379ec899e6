/*
 * Turns pointer drags on a UI knob into per-frame movement vectors sent through moveEvent. While
 * pressed, Update moves the knob by the mouse or first-touch delta inside deltaRadius and emits
 * its offset times frame time. On release the knob tweens back to center over one second while
 * Update keeps emitting the last speed scaled by the time left, so motion fades out. moveEvent is
 * created in Awake, so listeners must subscribe after Awake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Games.Labirent.LabirentUI
{
    public class LabirentJoisticPointer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public class MoveEvent : UnityEvent<Vector2>
        {
        }

        float outerRadius = 101f;
        float innerRadius = 33f;
        float downScale = 1.2f;
        private float moveCenterTime;

        Vector2 zero = Vector2.zero;

        private Vector2 prevInputPosition = Vector2.zero;
        private Vector2 speed;
        private bool pointerDown = false;
        private RectTransform rt;
        private float deltaRadius;
        public MoveEvent moveEvent;

        void Awake()
        {
            rt = GetComponent<RectTransform>();
            // The knob's travel limit: 101 − 33 × 1.2 = 61.4 UI units.
            deltaRadius = outerRadius - (innerRadius * downScale);
            moveEvent = new MoveEvent();
        }


        public void OnPointerDown(PointerEventData eventData)
        {
            // Seeding the previous position here keeps the first drag delta from jumping from an
            // old position.
            prevInputPosition = Input.mousePosition;
            pointerDown = true;
            rt.DOScale(downScale, 1);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // One second of fade-out, matching the one-second return tweens below.
            moveCenterTime = 1;
            pointerDown = false;
            rt.DOScale(1, 1);
            rt.DOAnchorPos(Vector2.zero, 1);
        }

        void Update()
        {
            if (pointerDown) NavigatePointer();
            else if (moveCenterTime > 0)
            {
                moveCenterTime -= Time.deltaTime;
                MoveCenterAction();
                
            } 
            
        }

        private void MoveCenterAction()
        {
            // With half a second left, the emitted vector is half the last speed.
            var _speed = speed * moveCenterTime;
            moveEvent.Invoke(_speed);
        }

        void NavigatePointer()
        {
            Vector2 delta = Vector2.zero;

            if (Input.mousePresent)
            {
                delta = (Vector2)Input.mousePosition - prevInputPosition;
                prevInputPosition = (Vector2)Input.mousePosition;
            }
            else
            {
                // Without a mouse the first touch is read; touches[0] throws if no touch is
                // active.
                delta = Input.touches[0].position - prevInputPosition;
                prevInputPosition = Input.touches[0].position;
            }

            var point = rt.anchoredPosition;

            point += delta;
            // A point past the limit leaves the knob where it is, but speed below still uses that
            // unclamped point.
            if (point.magnitude < deltaRadius)
                rt.anchoredPosition = point;

            Debug.Log("dpi _____________________________________"+Screen.dpi);

            speed = point * Time.deltaTime;
            moveEvent.Invoke(speed);
        }
    }

}
