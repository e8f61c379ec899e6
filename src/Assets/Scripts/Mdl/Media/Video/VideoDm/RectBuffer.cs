/*
 * Snapshots a RectTransform's parent, size and anchored position so they can be restored later.
 * Create captures them, and SetBufferValues reparents first and then reapplies size and position,
 * so the position is set relative to the restored parent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Video.VideoDm
{
    public class RectBuffer
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Transform parent;
        public RectTransform target;

        public static RectBuffer Create(RectTransform target)
        {
            return new RectBuffer
            {
                sizeDelta = target.sizeDelta,
                anchoredPosition = target.anchoredPosition,
                target = target,
                parent = target.parent
            };
        }

        public void SetBufferValues()
        {
            this.target.SetParent(this.parent);
            this.target.sizeDelta = this.sizeDelta;
            this.target.anchoredPosition = this.anchoredPosition;
        }
    }
}
