/*
 * Displays one clickable line of lecture text and the page title bar. A text item is filled by
 * InitByModel and sized from its text's height, once at once and again after the end of the frame.
 * Selection is shown by tweening the scale up or down and fading a background image in or out. A
 * click passes the item, as IEbLectureItemView, to the listeners of its McTextEvent. The title bar
 * sets its title and logo from the page model and hides the logo when the page names none.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Common.Extensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lms.Elifba
{
    public class EbLectureTextView : MonoBehaviour, IPointerClickHandler, IEbLectureItemView
    {
        public int order;

        private EbLectureMcTextVM model;
        public string soundName;

        /// <summary>
        /// Created on the first read of clickEvent, which is where listeners are added;
        /// OnPointerClick invokes the field directly.
        /// </summary>
        private McTextEvent _clickEvent;

        public Image bgImage;

        public Text field;

        void Awake()
        {
        }

        void Start()
        {
            // A child named "bgImage", when present, replaces the inspector reference and starts
            // fully transparent, so the fade to 0.2 alpha in SelectAction is visible.
            var tr = transform.Find("bgImage");
            if (tr)
            {
                bgImage = tr.GetComponent<Image>();
                var c = bgImage.color;
                c.a = 0;
                bgImage.color = c;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _clickEvent.Invoke(this);
        }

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


        /// <summary>
        /// Undoes SelectAction: scale goes back to 1 and the background alpha fades back to 0.
        /// </summary>
        public void DeSelectAction()
        {
            transform.DOScale(1f, .6f).SetEase(Ease.OutBack);

            if (bgImage)
            {
                var c = bgImage.color;
                c.a = 0;
                bgImage.DOColor(c, 1f);
            }
        }

        #region ILectureItemView impl

        public void SelectAction()
        {
            transform.DOScale(1.01f, .6f).SetEase(Ease.OutBack);
            if (bgImage)
            {
                var c = bgImage.color;
                c.a = .2f;
                bgImage.DOColor(c, 1f);
            }
        }

        /// <summary>
        /// Sizes the item right after the text is set and again in CalcSize after the end of the
        /// frame, because the text rect's height may not be final until the layout has run.
        /// </summary>
        public void InitByModel(EbLectureMcTextVM vm, int index)
        {
            soundName = vm.soundName;
            order = index;
            model = vm;
            field.text = vm.text;
            (field.transform as RectTransform).ForceUpdateRectTransforms();
            UpdateSize();

            StartCoroutine(CalcSize());
        }

        /// <summary>
        /// Runs after the frame has rendered, when the text's layout has settled, and then
        /// recomputes the item's height from it.
        /// </summary>
        public IEnumerator CalcSize()
        {
            yield return new WaitForEndOfFrame();
            field.rectTransform.ForceUpdateRectTransforms();
            UpdateSize();
            Canvas.ForceUpdateCanvases();
        }

        public string GetSoundName()
        {
            return soundName;
        }

        public int GetOrder()
        {
            return order;
        }

        public void UpdateSize()
        {
            // sizeDelta is a struct copy, so the height computed here is written back to the
            // transform at the end.
            var layoutSize = (transform as RectTransform).sizeDelta;
            var textRect = (field.transform as RectTransform);
            // Height is the text height minus twice its y offset, which keeps the same margin
            // above and below: text 40 high placed at y = -10 gives 40 + 20 = 60.
            layoutSize.y = (textRect.rect.height + textRect.anchoredPosition.y * (-2));
            (transform as RectTransform).sizeDelta = layoutSize;
        }

        #endregion
    }

    public class EbLectureTitleBar : MonoBehaviour
    {
        public Text field;
        public RectTransform rect;
        public Image logoImage;

        /// <summary>
        /// The title is replaced only when the page gives a non-empty one, so the text already in
        /// the field stays otherwise; the logo object is hidden when no image name is given.
        /// </summary>
        public void InitBar(EbLecturePageModel pageModel)
        {
            if (!string.IsNullOrEmpty(pageModel.titleText))
            {
                field.text = pageModel.titleText;
            }

            if (!string.IsNullOrEmpty(pageModel.logoImgName))
            {
                var spr = EbAssetProvider.current.LoadContentAsset<Sprite>(pageModel.logoImgName);
                this.logoImage.sprite = spr;
                this.logoImage.preserveAspect = true;
            }
            else
            {
                this.logoImage.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Listeners receive the clicked item as IEbLectureItemView.
    /// </summary>
    public class McTextEvent : UnityEvent<IEbLectureItemView>
    {
    }
}
