/*
 * Paints the free-coloring image with no right or wrong answers. A press shows the brush
 * indicator, and the release converts the release point to a texture pixel and runs
 * FloodFillAction on the current sprite's texture. The region loop can still mark a model region
 * found when the current color equals its expected color. regCheck is then set true regardless, so
 * whether anything is painted depends only on the tapped pixel being pure white.
 */
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.ColoringBook.CBModel;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using Common.Extensions;
using FENBETO.PixelWorks;

namespace Assets.Scripts.Games.ColoringBook.FreeColoring {
    /// <summary>
    /// Play section for the free coloring scene; nothing here checks answers, and a tap (the
    /// pointer coming up) fills through FloodFillAction.
    /// </summary>
    public class FreeColorinPlaySection : MonoBehaviour,IPointerDownHandler, IPointerUpHandler {
        public ColoringBookPointerView pointerView;
        public Texture2D initialTexture;
        public Image image;
        ColoringBookStageModel model;
        bool downFlag;
        /// <summary>
        /// Unlike the guided section, the image is not given the new sprite here. Until the clone
        /// arrives a frame later, the texture property still reads the previous sprite.
        /// </summary>
        public void SetContent(Sprite sprite, ColoringBookStageModel model) {
            this.initialTexture = sprite.texture;
            StartCoroutine(AsyProgress(sprite, model));
            this.model = model;
            pointerView.Hide();
        }

        public IEnumerator AsyProgress(Sprite sprite, ColoringBookStageModel model) {
            yield return new WaitForEndOfFrame();
            var clone = PwTextureCropper.CloneSprite(sprite);
            image.sprite = clone;
        }

        public void OnPointerUp(PointerEventData eventData) {
            downFlag = false;
            pointerView.UpAction();
            // The tap point, from the image's pivot to its bottom-left, is the texture pixel.
            RectTransform rect = image.transform as RectTransform;
            // Fills only when the screen point converts to the image's local space.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, eventData.pressEventCamera, out Vector2 loc)) {
                FloodFillAction((int)(loc.x + rect.rect.size.x * rect.pivot.x), (int)(loc.y + rect.rect.size.y * rect.pivot.y));
            }
        }

        public void OnPointerDown(PointerEventData eventData) {
            downFlag = true;
            pointerView.DownAction(ColoringBookDm.currentDm.currColor);
        }

        bool FloodFillAction(int localX, int localY) {
            // There is no free-mode exception here: only a pure white pixel can be painted, so
            // colored areas cannot be repainted.
            Color checkColor = this.texture.GetPixel(localX, localY);
            Debug.Log("checkcolor : " + checkColor);
            bool pixelCheck = true;
            if (!checkColor.Equals(Color.white)) {
                pixelCheck = false;
            }

            Color currColor = ColoringBookDm.currentDm.currColor;
            var regionFactory = new PwPixelRegionFactory(this.texture);
            var region = regionFactory.FindRegionByPointColor(localX, localY);
            region.brushColor = currColor;
            region.InitBoundsDm();

            bool regCheck = false;
            foreach (var item in model.regionList) {
                // Only an unfound region whose seed lies in the tapped region and whose expected
                // color equals the current color is marked found.
                if (!item.found) {
                    if (region.ContainsPoint(item.x, item.y)) {
                        this.texture.Apply();
                        if (!item.currColor.Equals(currColor)) {
                            break;
                        }
                        item.found = true;
                        regCheck = true;
                        break;
                    }
                }
            }
            // Forcing this true means every white pixel is filled with the current color, even
            // when it matched no region or matched one with a different expected color.
            regCheck = true;
            if (!regCheck && pixelCheck) {
                Transform parrent = this.gameObject.transform.FindChildByRecursive("partsHolder");
                var subSprite = PwTextureFactory.CreateSubImage(parrent.gameObject, initialTexture, region);
                Color col = subSprite.color;
                col.a = 0f;
                subSprite.color = col;
                subSprite.DOFade(0.16f, 0.7f).OnComplete(() => {
                    subSprite.DOFade(0f, 0.6f).OnComplete(() => {
                        Destroy(subSprite.gameObject);
                    });
                });
            } else if (regCheck && pixelCheck) {
                // The filler is disposed right after the fill.
                using (var filler = new FloodFillRegion(this.texture, currColor, localX, localY)) {
                    filler.FloodFill();
                }
            }
            return pixelCheck && regCheck;
        }
        
        void FloodFill(Color color, int x, int y) {
            FloodFillRegion filler = new FloodFillRegion(this.texture, color, x, y);
            filler.FloodFill();
        }

        /// <summary>
        /// Reads the image's current sprite, which is the clone once AsyProgress has run.
        /// </summary>
        Texture2D texture {
            get {
                return image.sprite.texture;
            }
        }
    }
}
