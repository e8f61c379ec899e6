/*
 * Lets a marker be dragged in world space through EventSystem drag callbacks. OnBeginDrag records
 * the start position and the pointer's world position at the marker's depth. Each OnDrag moves the
 * marker by the change in pointer world position since the previous call and keeps the original z.
 * Drag frames with more than one touch are ignored.
 */
using Assets.Scripts.Games.Common;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Games.Labirent.PlayObjects
{
    public class LabirentDataPortSignView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        Camera cam { get { return LabirentGameScene.instance.cam; } }


        Vector3 _startPosition;
        Vector3 _offsetToMouse;
        float _zDistanceToCamera;
        private Vector3 prevInputPos;
        private bool dragging;

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragging = true;
            _startPosition = transform.position;

            // The distance along z is passed to ScreenToWorldPoint so the pointer is projected at
            // the marker's depth.
            _zDistanceToCamera = Mathf.Abs(_startPosition.z - cam.transform.position.z);
            prevInputPos = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _zDistanceToCamera));
            _offsetToMouse = _startPosition - prevInputPos;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (Input.touchCount > 1) return;
            Vector3 screenMousePosition = Input.mousePosition;
            Vector3 worldMousePosition = cam.ScreenToWorldPoint(screenMousePosition);

            Vector3 itemTransform = transform.position;
            // Moving by the frame-to-frame delta keeps the grab point under the pointer instead of
            // snapping the marker's center to it.
            Vector3 delta = worldMousePosition - prevInputPos;
            Vector3 newPos = itemTransform + delta;
            // Restoring the starting z keeps the marker in its original depth plane.
            newPos.z = _startPosition.z;
            transform.position = newPos;

            prevInputPos = worldMousePosition;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
            _offsetToMouse = Vector3.zero;
        }
    }

}
