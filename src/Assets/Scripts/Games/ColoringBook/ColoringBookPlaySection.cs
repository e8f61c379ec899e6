/*
 * Turns taps on the coloring image into fills and reports each tap as correct or wrong. A zoomer
 * tap is converted from screen space to a texture pixel. FloodFillAction then checks it against
 * the tapped pixel, the stage model's regions and the sample view's reference texture. The result
 * fires onCorrectClick or onWrongClick, which the play scene listens to. SetContent shows the
 * level sprite immediately and, after a frame, swaps in the sprite from
 * PwTextureCropper.CloneSprite; because the texture property reads the image's current sprite, all
 * fills target that sprite.
 */
using App.Dm;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.ColoringBook.CBModel;
using DG.Tweening;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using Common.Extensions;
using FENBETO.PixelWorks;

namespace Assets.Scripts.Games.ColoringBook {
    public class ColoringBookPlaySection : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
        public ColoringBookPointerView pointerView;
        public Texture2D initialTexture;
        public Image image;
        public ColoringBookSampleView sampleView;
        ColoringBookStageModel model;
        public UnityEvent onCorrectClick;
        public UnityEvent onWrongClick;
        public SmUIMoveZoom zoomer;
        void Awake() {
            // The events are created here, so listeners must be added after Awake. The play scene
            // does this in DelayedGameInit.
            onCorrectClick = new UnityEvent();
            onWrongClick = new UnityEvent();
            if (zoomer == null) {
                zoomer = transform.GetComponentInChildren<SmUIMoveZoom>();
            }
            if (zoomer) {
                zoomer.onTap.AddListener(OnZoomerTab);
            }
        }

        public void OnZoomerTab(Vector2 arg0) {
            if (image.sprite == null) {
                return;
            }
            RectTransform rect = image.transform as RectTransform;

            bool status = RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, zoomer.lastTabScreenPosition, zoomer.targetCam, out Vector2 loc);
            if (!status) {
                Debug.Log("dısarida ");
                return;
            }
            // Shifts the pivot-relative point to a bottom-left origin and uses it as a pixel
            // index. For example, a 512×512 rect with a 0.5 pivot and loc (-100, 50) gives pixel
            // (156, 306).
            float localX = loc.x + rect.rect.size.x * rect.pivot.x;
            float localY = loc.y + rect.rect.size.y * rect.pivot.y;
            if (FloodFillAction((int)localX, (int)localY)) {
                onCorrectClick.Invoke();
            } else {
                onWrongClick.Invoke();
            }
        }

        public void SetContent(Sprite sprite, ColoringBookStageModel model) {
            this.initialTexture = sprite.texture;
            sampleView.SetContent(sprite, model);
            StartCoroutine(AsyProgress(sprite, model));
            this.model = model;
            pointerView.Hide();
        }

        public IEnumerator AsyProgress(Sprite sprite, ColoringBookStageModel model) {
            image.sprite = sprite;
            yield return new WaitForEndOfFrame();
            var clone = PwTextureCropper.CloneSprite(sprite);
            image.sprite = clone;
        }

        public void OnPointerUp(PointerEventData eventData) {
            pointerView.UpAction();
        }

        public void OnPointerDown(PointerEventData eventData) {
            pointerView.DownAction(ColoringBookDm.currentDm.currColor);
        }

        bool FloodFillAction(int localX, int localY) {
            // A tap outside the texture counts as wrong.
            if (localX < 0 || localY < 0 ||
                    localX >= texture.width || localY >= texture.height) {
                return false;
            }

            var freeModeOn = CookieHelper.appCookie.coloringBookFreeModeOn;
            Color checkColor = this.texture.GetPixel(localX, localY);
            Debug.Log("checkcolor : " + checkColor);
            bool pixelCheck = true;
            // Outside free mode, only a pure white pixel may be painted; in free mode any pixel
            // passes.
            if (!checkColor.Equals(Color.white) && !freeModeOn) {
                pixelCheck = false;
            }

            Color currColor = ColoringBookDm.currentDm.currColor;
            var regionFactory = new PwPixelRegionFactory(this.texture);
            // Finds the pixel region around the tapped point; each model region is matched by
            // testing whether its seed point lies inside it.
            var region = regionFactory.FindRegionByPointColor(localX, localY);
            region.brushColor = currColor;
            region.InitBoundsDm();

            bool regCheck = false;
            // Outside free mode, only an unfound region with an expected color equal to the
            // current color is accepted and marked found. In free mode, any region whose seed is
            // hit is accepted, even if it was found before.
            foreach (var item in model.regionList) {
                if (!item.found || freeModeOn) {
                    if (region.ContainsPoint(item.x, item.y)) {
                        this.texture.Apply();
                        if (!freeModeOn && !item.currColor.Equals(currColor)) {
                            break;
                        }
                        regCheck = true;
                        item.found = true;
                        break;
                    }
                }
            }

            // Also accepts the tap when the sample view's reference pixel at the same coordinates
            // equals the current color. This reads the sample texture with the main texture's
            // coordinates.
            var samTex = sampleView.image.sprite.texture;
            var sampColor = samTex.GetPixel(localX, localY);
            if (sampColor.Equals(currColor)) {
                regCheck = true;
            }

            // A white pixel with no match briefly shows the region: its copy fades to alpha 0.16
            // over 0.7 s, then to 0 over 0.6 s, and is destroyed.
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
                using (var filler = new FloodFillRegion(this.texture, currColor, localX, localY)) {
                    filler.FloodFill();
                }
            }
            // Both checks must pass, so outside free mode a tap on an already colored pixel is
            // always wrong.
            return pixelCheck && regCheck;
        }

        /// <summary>
        /// Marks a random unfound region as found before filling it with its expected color from
        /// its seed point. It returns false when every region is already found.
        /// </summary>
        public bool RandomFillOne() {
            var remained = GameBaseDm<ColoringBookDm, ColoringBookStageModel>.currentDm.currentLevel.regionList.Where(x => {
                return x.found == false;
            });
            var cnt = remained.Count();
            if (cnt > 0) {
                var item1 = remained.PickRandom();
                item1.found = true;
                this.FloodFill(item1.currColor, item1.x, item1.y);
                return true;
            }

            return false;
        }

        void FloodFill(Color color, int x, int y) {
            FloodFillRegion filler = new FloodFillRegion(this.texture, color, x, y);
            filler.FloodFill();
        }

        /// <summary>
        /// Always the sprite currently on the image, so it follows the clone once AsyProgress swaps
        /// it in.
        /// </summary>
        Texture2D texture {
            get {
                return image.sprite.texture;
            }
        }
    }
}
