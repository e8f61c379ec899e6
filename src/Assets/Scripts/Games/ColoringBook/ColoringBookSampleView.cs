/*
 * Shows the finished reference picture and lets the player enlarge it by holding it. After two
 * frames it clones the level sprite and flood-fills each model region's seed point with its
 * expected color, one region per frame, then applies the texture. ColoringBookPlaySection reads
 * this image's pixels to accept taps, so until the coroutine finishes that check sees an
 * incomplete reference.
 */
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Games.ColoringBook.CBModel;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Games.ColoringBook {

    
    public class ColoringBookSampleView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
        bool downFlag;
        bool _visible;
        float _hideTimeout;
        public Image image;
        RectTransform rect;
        void Awake() {
            rect = this.transform as RectTransform;            
        }

        public void SetContent(Sprite sprite, ColoringBookStageModel model) {
            StartCoroutine(AsyProgress(sprite, model));
        }

        public IEnumerator AsyProgress(Sprite sprite, ColoringBookStageModel model) {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            var clone = FENBETO.PixelWorks.PwTextureCropper.CloneSprite(sprite);

            FENBETO.PixelWorks.PwPixelRegionFactory facs = new FENBETO.PixelWorks.PwPixelRegionFactory(sprite.texture);
            image.sprite = clone;

            int len = model.regionList.Count;
            var startTime = Time.timeSinceLevelLoad;

            for (int i = 0; i < len; i++) {
                var item = model.regionList[i];

                // One region per frame spreads the fill cost across frames; a level with 40
                // regions takes about 40 frames.
                FENBETO.PixelWorks.FloodFillRegion filler = new FENBETO.PixelWorks.FloodFillRegion(clone.texture, item.currColor, item.x, item.y);
                filler.FloodFill();
                yield return new WaitForEndOfFrame();
            }

            // Texture2D.Apply uploads the filled pixels so the finished picture is displayed.
            clone.texture.Apply();
            var timeSinceLevelLoad = Time.timeSinceLevelLoad - startTime;
            Debug.Log("delta time " + timeSinceLevelLoad);
        }

        public void OnPointerUp(PointerEventData eventData) {
            downFlag = false;
            // Release shrinks the view back to 253×200 over 0.7 s.
            rect.DOSizeDelta(new Vector2(253f, 200), 0.7f);
        }

        public void OnPointerDown(PointerEventData eventData) {
            _hideTimeout = 3f;
            downFlag = true;
            FenbetoCanvasRect ccr = FenbetoCanvasRect.current;
            // Target height is screen height times the canvas xScale, minus a 15-unit margin and
            // the view's anchored y. For example, 1080 × 0.5 = 540, minus 15 is 525, and an
            // anchored y of 100 gives 425.
            float y = (Screen.height) * ccr.xScale;
            y -= 15;
            y-= rect.anchoredPosition.y;
            rect.DOSizeDelta(new Vector2(1160f, y), 0.6f);
        }

        
        void Update() {
            if (!downFlag) {
                if (_hideTimeout > 0) {
                    _hideTimeout -= Time.deltaTime;
                }
            }
        }

    }
}
