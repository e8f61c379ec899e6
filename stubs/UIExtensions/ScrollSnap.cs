// Stand-in for ScrollSnapBase and HorizontalScrollSnap (Unity UI Extensions): the children of the ScrollRect's
// content are pages one view wide; GoToScreen (or the end of a drag) picks a page, raises the change events and
// slides the content there over the following frames.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollSnapBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class SelectionChangeStartEvent : UnityEvent<int> { }
        [Serializable] public class SelectionPageChangedEvent : UnityEvent<int> { }
        [Serializable] public class SelectionChangeEndEvent : UnityEvent<int> { }

        public int StartingScreen;
        public float transitionSpeed = 7.5f;
        public bool UseFastSwipe;
        public int FastSwipeThreshold = 100;
        public GameObject[] ChildObjects;
        public int _currentPage;
        public int _previousPage;
        public SelectionChangeStartEvent OnSelectionChangeStartEvent = new SelectionChangeStartEvent();
        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();
        public SelectionChangeEndEvent OnSelectionChangeEndEvent = new SelectionChangeEndEvent();

        bool moving, dragging;
        Vector2 target, dragStart;

        public int CurrentPage => _currentPage;

        protected virtual bool Vertical => false;
        ScrollRect Scroll => GetComponent<ScrollRect>();
        RectTransform Content => Scroll != null ? Scroll.content : null;
        Vector2 PageSize => ((RectTransform)transform).rect.size;
        int Pages => Content != null ? Content.childCount : 0;

        protected virtual void Awake()
        {
            _currentPage = StartingScreen;
            CollectChildren();
        }

        protected virtual void Start() => UpdateLayout();

        void CollectChildren()
        {
            var content = Content;
            if (content == null) return;
            ChildObjects = new GameObject[content.childCount];
            for (int i = 0; i < ChildObjects.Length; i++) ChildObjects[i] = content.GetChild(i).gameObject;
        }

        // Content position (anchored) that shows a page.
        Vector2 PositionOf(int page) => Vertical ? new Vector2(0, page * PageSize.y) : new Vector2(-page * PageSize.x, 0);

        // Lays the pages out side by side, sizes the content to hold them all and shows the current page.
        public void UpdateLayout()
        {
            var content = Content;
            if (content == null) return;
            CollectChildren();
            var size = PageSize;
            int n = content.childCount;
            _currentPage = Mathf.Clamp(_currentPage, 0, Mathf.Max(0, n - 1));
            var edge = Vertical ? new Vector2(0.5f, 1f) : new Vector2(0f, 0.5f);
            content.anchorMin = content.anchorMax = edge;
            content.pivot = edge;
            content.sizeDelta = Vertical ? new Vector2(size.x, size.y * n) : new Vector2(size.x * n, size.y);
            for (int i = 0; i < n; i++)
            {
                var page = content.GetChild(i) as RectTransform;
                if (page == null) continue;
                page.anchorMin = page.anchorMax = edge;
                page.pivot = new Vector2(0.5f, 0.5f);
                page.sizeDelta = size;
                page.anchoredPosition = Vertical ? new Vector2(0, -(i + 0.5f) * size.y) : new Vector2((i + 0.5f) * size.x, 0);
            }
            moving = false;
            content.anchoredPosition = PositionOf(_currentPage);
        }

        public void AddChild(GameObject go) => AddChild(go, false);
        public void AddChild(GameObject go, bool worldPositionStays)
        {
            if (go == null || Content == null) return;
            go.transform.SetParent(Content, worldPositionStays);
            UpdateLayout();
        }

        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= Pages) return;
            bool changed = screenIndex != _currentPage;
            if (changed)
            {
                _previousPage = _currentPage;
                _currentPage = screenIndex;
            }
            OnSelectionChangeStartEvent.Invoke(_currentPage);
            if (changed) OnSelectionPageChangedEvent.Invoke(_currentPage);
            target = PositionOf(_currentPage);
            moving = true;
        }

        public void NextScreen() => GoToScreen(_currentPage + 1);
        public void PreviousScreen() => GoToScreen(_currentPage - 1);

        protected virtual void Update()
        {
            var content = Content;
            if (!moving || dragging || content == null) return;
            var p = Vector2.Lerp(content.anchoredPosition, target, Mathf.Clamp01(transitionSpeed * Time.unscaledDeltaTime));
            if (Vector2.Distance(p, target) < 0.25f)
            {
                content.anchoredPosition = target;
                moving = false;
                OnSelectionChangeEndEvent.Invoke(_currentPage);
            }
            else content.anchoredPosition = p;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (Content == null) return;
            dragging = true;
            moving = false;
            dragStart = Content.anchoredPosition;
        }

        public void OnDrag(PointerEventData eventData) { }

        // A fast swipe turns one page in the swipe's direction; otherwise the nearest page is taken.
        public void OnEndDrag(PointerEventData eventData)
        {
            var content = Content;
            if (!dragging || content == null) return;
            dragging = false;
            if (Scroll != null) Scroll.StopMovement();
            int axis = Vertical ? 1 : 0;
            float pageSize = PageSize[axis];
            float moved = content.anchoredPosition[axis] - dragStart[axis];
            if (UseFastSwipe && Mathf.Abs(moved) >= FastSwipeThreshold && Mathf.Abs(moved) < pageSize)
            {
                bool forward = Vertical ? moved > 0 : moved < 0;
                int page = Mathf.Clamp(_currentPage + (forward ? 1 : -1), 0, Pages - 1);
                GoToScreen(page);
                return;
            }
            float along = Vertical ? content.anchoredPosition.y : -content.anchoredPosition.x;
            int nearest = pageSize > 0 ? Mathf.Clamp(Mathf.RoundToInt(along / pageSize), 0, Mathf.Max(0, Pages - 1)) : 0;
            GoToScreen(nearest);
        }
    }

    public class HorizontalScrollSnap : ScrollSnapBase { }
}
