// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI): hits the active raycast-target graphics of its canvas
// whose rectangle contains the pointer (parent CanvasGroups with blocksRaycasts off hide them), topmost first.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        Canvas Canvas => GetComponent<Canvas>();

        public override Camera eventCamera
        {
            get
            {
                var c = Canvas;
                // Unity falls back to Camera.main for a world-space canvas without a worldCamera;
                // here such a canvas gives null, as an overlay canvas does.
                return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera;
            }
        }

        public override int sortOrderPriority
        {
            get
            {
                var c = Canvas;
                return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : int.MinValue;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = Canvas;
            if (canvas == null) return;
            var cam = eventCamera;
            int order = 0;
            Collect(transform, canvas, cam, eventData.position, true, ref order, resultAppendList);
        }

        // Walks the canvas in drawing order (parents before children, siblings in order): later means on top.
        void Collect(Transform t, Canvas canvas, Camera cam, Vector2 position, bool blocks, ref int order, List<RaycastResult> results)
        {
            if (!t.gameObject.activeInHierarchy) return;
            if (t != transform && t.GetComponent<Canvas>() is Canvas nested && nested != null && nested.enabled && nested != canvas) return;
            foreach (var group in t.GetComponents<CanvasGroup>())
            {
                if (!group.enabled) continue;
                if (group.ignoreParentGroups) blocks = true;
                if (!group.blocksRaycasts) blocks = false;
            }
            var g = t.GetComponent<Graphic>();
            order++;
            if (blocks && g != null && g.isActiveAndEnabled && g.raycastTarget && g.rectTransform != null &&
                RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, position, cam))
            {
                RectTransformUtility.ScreenPointToWorldPointInRectangle(g.rectTransform, position, cam, out var world);
                float distance = cam == null ? 0f : Vector3.Distance(cam.transform.position, world);
                // Hits are appended in walk order, with depth rising. Unity's raycaster sorts its
                // hits by depth, highest first, before appending them.
                results.Add(new RaycastResult { gameObject = t.gameObject, module = this, distance = distance, depth = order, worldPosition = world, screenPosition = position });
            }
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), canvas, cam, position, blocks, ref order, results);
        }
    }
}
