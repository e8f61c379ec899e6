/*
 * Gives visual feedback while the character is dragged. On begin, the image scales to 0.1 and
 * fades out over one second. During the drag, the object's z rotation rocks back and forth between
 * the limits. On end, the image scales back to 1 and fades in.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Games.Labirent.PlayObjects
{
    public class LabirentDrawDragView : MonoBehaviour
    {
        public SpriteRenderer img;
        bool isDragging;
        private float direction = 1;
        private float maxRot = 20;
        private float minRot = -20;
        private float currRotZ = 0;
        const float rotLen = 20;
        private float speed = 80;

        Vector3 imgSize;
        private Vector3 beginImgPos;

        void Start()
        {
            // Half the image's world-space bounds, captured once at start.
            imgSize = img.bounds.size / 2;
            beginImgPos = img.transform.localPosition;
        }
        public void OnDrag(PointerEventData eventData)
        {
            // The direction flips only after the angle passes a limit, so it can overshoot by one
            // frame's step, which is speed (80 degrees per second) times deltaTime.
            if (currRotZ > maxRot && direction == 1)
            {
                direction = -1;
            }
            else if (currRotZ < minRot && direction == -1)
            {
                direction = 1;
            }
            currRotZ += Time.deltaTime * speed * direction;

            var rot = this.transform.localEulerAngles;
            rot.z = currRotZ;
            this.transform.localEulerAngles = rot;

        }

        public void OnEndDrag(PointerEventData eventData)
        {
            isDragging = false;

            var joinVal = 1;

            img.transform.DOScaleAround(joinVal, 1, beginImgPos).Join(img.DOFade(1, 1));
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            isDragging = true;

            var beginImgPosNew = beginImgPos;
            var joinVal = .1f;

            var scaleVector = joinVal * imgSize;
            var dModel = imgSize - scaleVector;
            beginImgPosNew = beginImgPosNew - dModel;
            beginImgPosNew = Vector3.zero;
            // Shrinks to 0.1 around the local origin while fading alpha to 0, both over one
            // second.
            img.transform.DOScaleAround(joinVal, 1, beginImgPosNew).Join(img.DOFade(0, 1));
        }

    }
}
