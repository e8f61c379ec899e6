/*
 * Shows the reference picture and enlarges it while pressed. OnPointerDown tweens it to 1160 wide
 * and to the scaled screen height less 15 and its own anchored y; OnPointerUp tweens it back to
 * 260 by 260. SetContent sets the sprite after the frame ends.
 */
using Assets.Scripts.Common.CommonUI.UIComps;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Games.KareYapboz {
    public class KareYapbozSampleView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
        bool downFlag = false;
        RectTransform rect;
        public Image image;

        bool _visible;
        float _hideTimeout;
        private void Awake() {
            rect = this.transform as RectTransform;
        }
        public void SetContent(Sprite sprite) {
            StartCoroutine(AsyProgress(sprite));
        }

        public IEnumerator AsyProgress(Sprite sprite) {
            yield return new WaitForEndOfFrame();
            image.sprite = sprite;
        }

        public void OnPointerUp(PointerEventData eventData) {
            downFlag = false;
            rect.DOSizeDelta(new Vector2(260, 260), .7f);
        }

        public void OnPointerDown(PointerEventData eventData) {
            // rect is read again if Awake has not set it; without a RectTransform the press is
            // ignored.
            if (!rect) {
                rect = this.transform as RectTransform;
            }

            if (!rect) {
                return;
            }
            downFlag = true;

            var scale =  FenbetoCanvasRect.GetScale("kareyapboz");
            var height = Screen.height * scale;

            height = height- 15 - rect.anchoredPosition.y;
            rect.DOSizeDelta(new Vector2(1160, height), .6f);
        }
    }
}
