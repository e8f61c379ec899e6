// Stand-in for UnityEngine.EventSystems.EventSystem and BaseRaycaster (Unity UI): the current event system, the
// selected object and raycasts through the enabled raycasters. No input module runs; a host (a test) delivers
// pointer input with ExecuteEvents or the stand-in helpers SimulateClick and SimulateDrag below.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem() => EngineHost.Resetting += () => systems.Clear();
        GameObject selected;
        bool selecting;

        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
            set
            {
                systems.Remove(value);
                if (value != null) systems.Insert(0, value);
            }
        }

        public GameObject currentSelectedGameObject => selected;

        protected override void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected override void OnDisable() => systems.Remove(this);

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // In this stub a nested call made while a select or deselect handler runs is silently
            // ignored, whereas Unity logs an error for it before returning.
            if (selecting || selected == this.selected) return;
            selecting = true;
            ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
            this.selected = selected;
            ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            selecting = false;
        }

        // Every enabled raycaster adds its hits; the result is ordered front (first) to back.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var r in BaseRaycaster.all.ToArray())
                if (r != null && r.IsActive()) r.Raycast(eventData, raycastResults);
            raycastResults.Sort(Compare);
        }

        /// <summary>
        /// In this stub hits are ordered by the raycaster's sortOrderPriority, then by depth
        /// (higher first), then by distance (nearer first). Unity's comparer also weighs camera
        /// depth, render order priority, sorting layer and sorting order.
        /// </summary>
        static int Compare(RaycastResult a, RaycastResult b)
        {
            if (a.module != b.module)
            {
                int p = b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
                if (p != 0) return p;
            }
            int d = b.depth.CompareTo(a.depth);
            return d != 0 ? d : a.distance.CompareTo(b.distance);
        }

        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        /// <summary>
        /// In this stub the answer comes from a fresh raycast at the current mouse position
        /// (negative id) or at the touch with that fingerId, and is false when no such touch
        /// exists. Unity instead asks the current input module whether its last pointer event for
        /// that id had an object under it.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            Vector2? position = null;
            if (pointerId < 0) position = Input.mousePosition;
            else
                for (int i = 0; i < Input.touchCount; i++)
                    if (Input.GetTouch(i).fingerId == pointerId) position = Input.GetTouch(i).position;
            if (position == null) return false;
            var hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { pointerId = pointerId, position = position.Value }, hits);
            return hits.Count > 0;
        }

        // Stand-in API: a press and release on target as the input module delivers them (down, up, then click when
        // the release is on the object that took the press). Returns the object that received the click, or null.
        public static GameObject SimulateClick(GameObject target) => SimulateClick(target, Vector2.zero);
        public static GameObject SimulateClick(GameObject target, Vector2 position)
        {
            var data = new PointerEventData(current) { position = position, pressPosition = position, eligibleForClick = true, clickCount = 1 };
            data.pointerEnter = target;
            data.pointerPressRaycast = data.pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = position };
            for (var t = target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
            var press = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.pointerPress = press;
            ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            GameObject clicked = null;
            if (press != null && press == clickHandler && ExecuteEvents.Execute(press, data, ExecuteEvents.pointerClickHandler)) clicked = press;
            data.pointerPress = null;
            for (var t = target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
            data.pointerEnter = null;
            return clicked;
        }

        // Stand-in API: a drag from one screen point to another in the given number of steps, delivered to the
        // drag handler above target (potential drag, begin, drags, end, then drop on dropTarget if given).
        public static GameObject SimulateDrag(GameObject target, Vector2 from, Vector2 to, int steps = 1, GameObject dropTarget = null)
        {
            var dragObject = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            var data = new PointerEventData(current) { position = from, pressPosition = from, pointerDrag = dragObject };
            data.pointerPressRaycast = data.pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = from };
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            if (dragObject == null) return null;
            ExecuteEvents.Execute(dragObject, data, ExecuteEvents.initializePotentialDrag);
            ExecuteEvents.Execute(dragObject, data, ExecuteEvents.beginDragHandler);
            data.dragging = true;
            var last = from;
            for (int i = 1; i <= System.Math.Max(1, steps); i++)
            {
                var p = Vector2.Lerp(from, to, (float)i / System.Math.Max(1, steps));
                data.delta = p - last;
                data.position = last = p;
                ExecuteEvents.Execute(dragObject, data, ExecuteEvents.dragHandler);
            }
            if (data.pointerPress != null) ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            if (dropTarget != null) ExecuteEvents.ExecuteHierarchy(dropTarget, data, ExecuteEvents.dropHandler);
            ExecuteEvents.Execute(dragObject, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            return dragObject;
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> all = new List<BaseRaycaster>();
        static BaseRaycaster() => EngineHost.Resetting += () => all.Clear();

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority => int.MinValue;

        protected override void OnEnable() { if (!all.Contains(this)) all.Add(this); }
        protected override void OnDisable() => all.Remove(this);
    }
}
