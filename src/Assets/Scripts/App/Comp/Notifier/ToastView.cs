/*
 * Draws one toast from a ToastVm and moves the model's currState through its show and hide phases.
 * InitView stores the model, marks it ShowAnimPlaying and picks a panel color by type. Once Awake
 * fires it applies color, font size and text, then starts ShowToast. ShowToast measures the label,
 * limits its width to the canvas and sizes the panel. It places the panel just below its end
 * position and tweens it up, marking the model Visible when done. DestroyView tweens the panel
 * back down, marks the model Destroyed and destroys the GameObject.
 */
using DG.Tweening;
using Assets.Scripts.Common.CommonComps.MiscComps;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.App.Comp.Notifier
{
    public class ToastView : SmObservableTriggerBase
    {
        public Text label;
        public RectTransform panelRect;
        public RectTransform canvasRect;
        public Image panelImage;


        /// <summary>
        /// Padding used both for the width limit and for the extra space added around the text on
        /// each panel axis.
        /// </summary>
        const float SCREEN_PADDING_X = 30f;
        const float BOX_PADDING = 15f;
        const float panelEndPosY = 30f;

        public static Color ERROR_COLOR = new Color(1f, 0.011f, 0.011f);
        public static Color WARNING_COLOR = new Color(1f, 0.53125f, 0.03125f);
        public static Color INFO_COLOR = new Color(0.4f, 0.4f, 0.4f);

        public ToastVm model;

        public void InitView(ToastVm _model)
        {
            model = _model;
            model.currState = ToastViewState.ShowAnimPlaying;

            Color clr = INFO_COLOR;

            // MESSAGE, and any type other than ERROR or WARNING, keeps the grey INFO_COLOR.
            switch (_model.toastType)
            {
                case ToastType.ERROR:
                    clr = ERROR_COLOR;
                    break;
                case ToastType.WARNING:
                    clr = WARNING_COLOR;
                    break;
            }

            // The view setup runs only when the Awake observable fires, so label and panel are
            // touched after the component has woken up.
            AwakeAsObservable().Subscribe(x=> {

                panelImage.color = clr;
                label.fontSize = _model.toastSize;
                SetText(_model.toastMessage);
                StartCoroutine(ShowToast());
            });

          
        }

        System.Collections.IEnumerator ShowToast()
        {
            // The rebuild is forced first so that preferredWidth and preferredHeight reflect the
            // new text and font size in this same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(label.rectTransform);


            var textBoxSize = new Vector2(label.preferredWidth, label.preferredHeight);
            // Wrap case: the text plus padding is wider than the canvas minus padding on both
            // sides. For example, with an 800-wide canvas and 900-wide text, 930 > 740. The fitter
            // is released and the label width is fixed at 800 - 60 - 30 = 710, so the text wraps
            // onto more lines.
            if (textBoxSize.x + SCREEN_PADDING_X > canvasRect.rect.size.x - (2.0f * SCREEN_PADDING_X))
            {
                label.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                LayoutRebuilder.ForceRebuildLayoutImmediate(label.rectTransform);
                textBoxSize.x = canvasRect.rect.size.x - 60f - SCREEN_PADDING_X;
                label.rectTransform.sizeDelta = textBoxSize;
                LayoutRebuilder.ForceRebuildLayoutImmediate(label.rectTransform);
            }

            // The height is read after any width change, so wrapped lines are counted.
            textBoxSize.y = label.preferredHeight;
            var panelSize = new Vector2(textBoxSize.x + SCREEN_PADDING_X, textBoxSize.y + SCREEN_PADDING_X);
            panelRect.sizeDelta = panelSize;

            label.rectTransform.anchoredPosition = new Vector2(0, BOX_PADDING);
            var panelPos = panelRect.anchoredPosition;
            // Starting the panel at minus its own height places it just off its resting edge, so
            // the tween slides it into view.
            panelPos.y = -1f * panelSize.y;

            panelRect.anchoredPosition = panelPos;


            LayoutRebuilder.ForceRebuildLayoutImmediate(panelRect);
            
            // The model becomes Visible only when the 0.5-second slide finishes. Until then it
            // stays ShowAnimPlaying.
            panelRect.DOAnchorPosY(panelEndPosY, 0.5f).OnComplete(() =>{
                model.currState = ToastViewState.Visible;
            });
            yield return new WaitForEndOfFrame();

        }

        public void SetText(string text)
        {
            label.text = text;
        }

        public void DestroyView()
        {
            model.currState = ToastViewState.HideAnimPlaying;
            // Slides the panel down by its own height over 0.5 seconds. Destroyed is set, and the
            // GameObject destroyed, only in the completion callback.
            panelRect.DOAnchorPosY(panelRect.rect.size.y * -1f, 0.5f).OnComplete(()=>
            {
                model.currState = ToastViewState.Destroyed;
                Destroy(this.gameObject);
            });
        }

        protected override void RaiseOnStart()
        {
        }

        protected override void RaiseOnAwake()
        {
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
        }
    }


}
