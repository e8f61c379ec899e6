/*
 * Displays one multiple-choice option as an image of text, sized to keep the sprite's aspect
 * ratio. InitByModel sets the sprite and view model. Start then hides the background highlight and
 * runs a coroutine that applies the model's padding and alignment to the layout group and resizes
 * the image once a sprite exists. Clicks are reported through clickEvent, and SelectAction and
 * DeSelectAction animate scale and highlight alpha.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lms.Elifba
{
    public class EbLectureMcTextView : MonoBehaviour, IPointerClickHandler, IEbLectureItemView
    {
        public int order;

        private EbLectureMcTextVM model;

        public string soundName;

        private McTextEvent _clickEvent;

        public Image bgImage;

        public Image txtImage;

        void Awake()
        {

        }

        void Start()
        {
            // The highlight image is optional and found by child name. It starts fully
            // transparent, so only selection reveals it.
            var bg = transform.Find("bgImage");
            if (bg)
            {
                bgImage = bg.GetComponent<Image>();
                var ibgImgcolor = bgImage.color;
                ibgImgcolor.a= 0;
                bgImage.color = ibgImgcolor;
            }

            StartCoroutine(TriggerUpdateSize());
        }



        /// <summary>
        /// Does nothing unless InitByModel has already set the model.
        /// </summary>
        IEnumerator TriggerUpdateSize()
        {
            yield return new WaitForEndOfFrame();

            if (model != null)
            {
                var layout = GetComponent<VerticalLayoutGroup>();
                if (layout)
                {
                    // padding is a RectOffset reference, so these assignments change the layout
                    // group directly. MarkLayoutForRebuild below makes the change take effect.
                    var pad = layout.padding;
                    pad.left = model.paddingLeft;
                    pad.right = model.paddingRight;
                    pad.top = model.paddingTop;
                    pad.bottom = model.paddingBottom;

                    // Left and right also turn off childForceExpandWidth, so the child keeps its
                    // own width and the alignment shows. Center keeps the current expand setting,
                    // and any other value leaves alignment as it was.
                    if (model.align == "center")
                    {
                        layout.childAlignment = TextAnchor.MiddleCenter;
                    } else if (model.align == "left")
                    {
                        layout.childAlignment = TextAnchor.MiddleLeft;
                        layout.childForceExpandWidth = false;
                    } else if (model.align == "right")
                    {
                        layout.childAlignment = TextAnchor.MiddleRight;
                        layout.childForceExpandWidth = false;
                    }

                    LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);

                    yield return new WaitForEndOfFrame();
                    // A missing sprite gets half a second more. If it is still missing, UpdateSize
                    // logs a warning and returns.
                    if (!txtImage.sprite)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                }




                UpdateSize();
            }


        }


        /// <summary>
        /// Sets the image height from its width and the texture's aspect ratio. For example, width
        /// 677 with a 1000x250 texture gives 677 * 250 / 1000 = 169.25.
        /// </summary>
        public void UpdateSize()
        {
            if (model != null)
            {
                var layout = GetComponent<VerticalLayoutGroup>();
                var rect = transform as RectTransform;
                var imgRect = txtImage.transform as RectTransform;

                float w = imgRect.rect.width;
                // A width of zero or less means the image has no layout width yet, so a fixed 677
                // is used instead.
                if (w <= 0)
                {
                    w = 677;
                }

                var sprite = txtImage.sprite;
                if (!sprite)
                {
                    Debug.LogWarning("eblecturemctextview - sprite bos");
                    return;
                }
                float orjW = sprite.texture.width;
                float orjH = sprite.texture.height;
                float newH = w * (orjH / orjW);

                var size = imgRect.sizeDelta;
                size.y = newH;
                imgRect.sizeDelta = size;
                imgRect.ForceUpdateRectTransforms();

                // Without a layout group nothing else sizes this object, so it takes the image's
                // sizeDelta directly.
                if (!layout)
                {
                    rect.sizeDelta = size;
                }
                rect.ForceUpdateRectTransforms();

            }
        }


        #region IPointerClickHandler Interface
        /// <summary>
        /// Created on first access, so listeners can subscribe at any time without a null check.
        /// </summary>
        public McTextEvent clickEvent
        {
            get
            {
                if (_clickEvent == null)
                {
                    _clickEvent = new McTextEvent();
                }

                return _clickEvent;
            }
        }


        public void OnPointerClick(PointerEventData eventData)
        {
            clickEvent.Invoke(this);
        }
        #endregion

        #region MultipleChoiceItemView Interface

        public void DeSelectAction()
        {

            transform.DOScale(1f, 0.6f).SetEase(Ease.OutBack);
            if (bgImage)
            {
                var color = bgImage.color;
                color.a = 0;
                bgImage.DOColor(color, 1.0f);
            }
        }

        public void SelectAction()
        {

            // Grows slightly and raises the highlight to 20% alpha over one second. DeSelectAction
            // reverses both.
            transform.DOScale(1.01f, 0.6f).SetEase(Ease.OutBack);
            if (bgImage)
            {
                var color = bgImage.color;
                color.a = 0.2f;
                bgImage.DOColor(color, 1.0f);
            }

        }
        #endregion

        #region EbLectureItemView
        public void InitByModel(EbLectureMcTextVM vm, int index, float imgWidth)
        {
            var sprite = EbAssetProvider.current.LoadContentAsset<Sprite>(vm.imgName);

            // A missing sprite is only logged. The null sprite is still assigned, and UpdateSize
            // later returns early.
            if (sprite == null)
            {
                Debug.LogError(vm.imgName + " bulunamadı");
            }

            txtImage.sprite = sprite;
            txtImage.preserveAspect = true;

            this.soundName = vm.soundName;
            this.order = index;
            this.model = vm;
        }

        internal void UpdateImgWidthRelativeToLargers(float maxImgWidth)
        {
        }

        public string GetSoundName()
        {
            return soundName;
        }

        public int GetOrder()
        {
            return order;
        }



        #endregion

    }
}
