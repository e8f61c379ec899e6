/*
 * Shows a brush indicator that follows the mouse in the parent's local space. A press sets its
 * color, fades it in from transparent and grows it toward 0.6 scale. After release it shrinks
 * toward minScale, which stays at its default of zero, for the rest of a one-second timeout, then
 * deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.ColoringBook {
    public class ColoringBookPointerView : MonoBehaviour {
        float maxScale = 0.6f;
        bool downFlag;
        bool _visible;
        float _hideTimeout;
        float currScale;
        float minScale;
        Color startColor;
        Color endColor;
        public Image img;
        void Start() {
            img = GetComponent<Image>();
        }

        void Update() {
            if (!_visible) {
                return;
            }
            Vector3 mpos = Input.mousePosition;
            Camera camera = Camera.main;
            RectTransform rectTransform = transform.parent as RectTransform;
            Vector2 lpos = Vector2.zero;
            var t = RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, mpos, camera, out lpos);
            (this.transform as RectTransform).anchoredPosition = lpos;

            if (downFlag) {
                // Eases toward maxScale by a fraction of the remaining gap each frame, so growth
                // slows as it nears 0.6.
                currScale = Mathf.Lerp(currScale, maxScale, Time.deltaTime * 2f);
                transform.localScale = new Vector3(currScale, currScale, currScale);
                // The lerp starts from the current colour on every frame, so alpha builds
                // toward full.
                img.color = Color.Lerp(img.color, endColor, Time.deltaTime);
            } else {
                // DownAction sets the timeout to 1 second, but it only counts down after release.
                // That gives about one second of shrinking once the pointer comes up.
                if (_hideTimeout > 0) {
                    _hideTimeout -= Time.deltaTime;
                    currScale = Mathf.Lerp(currScale, minScale, Time.deltaTime * 3.5f);
                    transform.localScale = new Vector3(currScale, currScale, currScale);
                } else {
                    if (_visible) {
                        _visible = false;
                        gameObject.SetActive(false);
                    }
                }
            }
        }

        public void Hide() {
            gameObject.SetActive(false);
        }

        public void DownAction(Color currColor) {
            // Only the start copy gets zero alpha, so the image begins transparent while the lerp
            // target keeps the color's own alpha.
            startColor = currColor;
            endColor = currColor;
            startColor.a = 0;
            img.color = startColor;

            _hideTimeout = 1f;
            downFlag = true;
            _visible = true;
            gameObject.SetActive(true);
        }

        public void UpAction() {
            downFlag = false;
        }
    }
}
