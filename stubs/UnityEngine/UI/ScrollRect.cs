// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): content moved by pointer drags inside the viewport, kept in
// bounds (clamped or elastic), inertia after release, normalized positions, linked scrollbars and onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this stub handles no scroll wheel (it has no IScrollHandler and
    /// no scrollSensitivity), has no scrollbar visibility or spacing settings and does no layout
    /// rebuilding, so it never resizes the viewport or hides a scrollbar.
    /// </summary>
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_Elasticity = 0.1f;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] Scrollbar m_HorizontalScrollbar;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        Vector2 velocityValue;
        bool dragging;
        Vector2 pointerStartLocal, contentStartPosition, prevPosition;
        Vector2 prevNormalized = new Vector2(float.NaN, float.NaN);

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public MovementType movementType { get => m_MovementType; set => m_MovementType = value; }
        public float elasticity { get => m_Elasticity; set => m_Elasticity = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public float decelerationRate { get => m_DecelerationRate; set => m_DecelerationRate = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public Vector2 velocity { get => velocityValue; set => velocityValue = value; }

        public Scrollbar horizontalScrollbar
        {
            get => m_HorizontalScrollbar;
            set
            {
                if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                m_HorizontalScrollbar = value;
                if (value != null && isActiveAndEnabled) value.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            }
        }
        public Scrollbar verticalScrollbar
        {
            get => m_VerticalScrollbar;
            set
            {
                if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VerticalScrollbar = value;
                if (value != null && isActiveAndEnabled) value.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        RectTransform ViewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        protected override void OnEnable()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
        }

        protected override void OnDisable()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            dragging = false;
            velocityValue = Vector2.zero;
        }

        // Content and view rectangles (min, max) in the view's local space.
        void Bounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax)
        {
            var vr = ViewRect.rect;
            viewMin = vr.min;
            viewMax = vr.max;
            if (m_Content == null) { contentMin = viewMin; contentMax = viewMax; return; }
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            contentMin = new Vector2(float.MaxValue, float.MaxValue);
            contentMax = new Vector2(float.MinValue, float.MinValue);
            foreach (var c in corners)
            {
                Vector2 p = ViewRect.InverseTransformPoint(c);
                contentMin = Vector2.Min(contentMin, p);
                contentMax = Vector2.Max(contentMax, p);
            }
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get => GetNormalizedPosition(0); set => SetNormalizedPosition(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalizedPosition(1); set => SetNormalizedPosition(value, 1); }
        void SetHorizontalNormalizedPosition(float value) => SetNormalizedPosition(value, 0);
        void SetVerticalNormalizedPosition(float value) => SetNormalizedPosition(value, 1);

        // 0 when the content's start edge (left / bottom) is at the view's, 1 when its end edge is.
        float GetNormalizedPosition(int axis)
        {
            Bounds(out var viewMin, out var viewMax, out var contentMin, out var contentMax);
            float hidden = (contentMax[axis] - contentMin[axis]) - (viewMax[axis] - viewMin[axis]);
            if (hidden <= 0f) return viewMin[axis] > contentMin[axis] ? 1f : 0f;
            return (viewMin[axis] - contentMin[axis]) / hidden;
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            Bounds(out var viewMin, out var viewMax, out var contentMin, out var contentMax);
            float hidden = (contentMax[axis] - contentMin[axis]) - (viewMax[axis] - viewMin[axis]);
            float wantedMin = viewMin[axis] - value * hidden;
            var local = m_Content.localPosition;
            float moved = local[axis] + wantedMin - contentMin[axis];
            if (Mathf.Abs(local[axis] - moved) <= 0.01f) return;
            local[axis] = moved;
            m_Content.localPosition = local;
            velocityValue[axis] = 0f;
            // Unity's ScrollRect only moves the content here and raises onValueChanged later from
            // LateUpdate; this stub raises it and updates the scrollbars at once, inside the
            // setter.
            Notify();
        }

        // How far the content must move (in view space) to be back in bounds.
        Vector2 OutOfBoundsOffset(Vector2 delta)
        {
            var offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted) return offset;
            Bounds(out var viewMin, out var viewMax, out var contentMin, out var contentMax);
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !m_Horizontal : !m_Vertical) continue;
                float min = contentMin[axis] + delta[axis], max = contentMax[axis] + delta[axis];
                float excess = (viewMax[axis] - viewMin[axis]) - (max - min);
                if (excess > 0f)
                {
                    // Content smaller than the view is placed in it by its pivot (a top pivot keeps a list at the top).
                    float pivot = m_Content.pivot[axis];
                    min -= excess * pivot;
                    max += excess * (1f - pivot);
                }
                if (min > viewMin[axis]) offset[axis] = viewMin[axis] - min;
                else if (max < viewMax[axis]) offset[axis] = viewMax[axis] - max;
            }
            return offset;
        }

        void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position == m_Content.anchoredPosition) return;
            m_Content.anchoredPosition = position;
        }

        bool LocalCursor(PointerEventData eventData, out Vector2 local) =>
            RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, eventData.position, eventData.pressEventCamera, out local);

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) velocityValue = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            if (!LocalCursor(eventData, out pointerStartLocal)) return;
            contentStartPosition = m_Content.anchoredPosition;
            prevPosition = contentStartPosition;
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            if (!LocalCursor(eventData, out var local)) return;
            var position = contentStartPosition + (local - pointerStartLocal);
            var offset = OutOfBoundsOffset(position - m_Content.anchoredPosition);
            position += offset;
            if (m_MovementType == MovementType.Elastic)
            {
                // Pulled past the edge, the content lags behind the pointer, more the further it goes.
                var size = ViewRect.rect.size;
                for (int axis = 0; axis < 2; axis++)
                    if (offset[axis] != 0f) position[axis] -= RubberDelta(offset[axis], size[axis]);
            }
            SetContentAnchoredPosition(position);
        }

        static float RubberDelta(float overStretching, float viewSize) =>
            (1 - 1 / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1)) * viewSize * Mathf.Sign(overStretching);

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) dragging = false;
        }

        public virtual void StopMovement() => velocityValue = Vector2.zero;

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            float dt = Time.unscaledDeltaTime;
            var offset = OutOfBoundsOffset(Vector2.zero);
            if (!dragging && (offset != Vector2.zero || velocityValue != Vector2.zero) && dt > 0f)
            {
                var position = m_Content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (m_MovementType == MovementType.Elastic && offset[axis] != 0f)
                    {
                        // Springs back to the edge within about the elasticity time.
                        float k = 1f - Mathf.Exp(-dt * 4f / Mathf.Max(m_Elasticity, 0.0001f));
                        float step = offset[axis] * k;
                        velocityValue[axis] = step / dt;
                        position[axis] += Mathf.Abs(offset[axis] - step) < 0.5f ? offset[axis] : step;
                        if (Mathf.Abs(offset[axis] - step) < 0.5f) velocityValue[axis] = 0f;
                    }
                    else if (m_Inertia)
                    {
                        velocityValue[axis] *= Mathf.Pow(m_DecelerationRate, dt);
                        if (Mathf.Abs(velocityValue[axis]) < 1f) velocityValue[axis] = 0f;
                        position[axis] += velocityValue[axis] * dt;
                    }
                    else velocityValue[axis] = 0f;
                }
                if (m_MovementType == MovementType.Clamped)
                {
                    var clamp = OutOfBoundsOffset(position - m_Content.anchoredPosition);
                    position += clamp;
                    for (int axis = 0; axis < 2; axis++) if (clamp[axis] != 0f) velocityValue[axis] = 0f;
                }
                SetContentAnchoredPosition(position);
            }
            if (dragging && m_Inertia && dt > 0f)
            {
                var newVelocity = (m_Content.anchoredPosition - prevPosition) / dt;
                velocityValue = Vector2.Lerp(velocityValue, newVelocity, dt * 10f);
            }
            prevPosition = m_Content.anchoredPosition;
            Notify();
        }

        // Raises onValueChanged and updates the scrollbars when the normalized position has changed.
        void Notify()
        {
            var n = normalizedPosition;
            // Unity raises onValueChanged whenever the view bounds, the content bounds or the
            // content position changed since the last frame; this stub raises it only when the
            // normalized position itself differs, so a move that leaves that value unchanged
            // raises nothing.
            if (n == prevNormalized) return;
            prevNormalized = n;
            Bounds(out var viewMin, out var viewMax, out var contentMin, out var contentMax);
            for (int axis = 0; axis < 2; axis++)
            {
                var bar = axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar;
                if (bar == null) continue;
                float contentSize = contentMax[axis] - contentMin[axis];
                // Unity shrinks the bar by how far the content is pulled past its edge (the view
                // size less the out-of-bounds offset); this stub uses the plain ratio of view size
                // to content size.
                bar.size = contentSize > 0f ? Mathf.Clamp01((viewMax[axis] - viewMin[axis]) / contentSize) : 1f;
                bar.SetValueWithoutNotify(n[axis]);
            }
            m_OnValueChanged.Invoke(n);
        }
    }
}
