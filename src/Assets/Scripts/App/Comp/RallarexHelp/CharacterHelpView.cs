/*
 * Shows a character help panel that slides in from the left and then fades in its text. Each tap
 * on the cover panel advances to the next line of text. Tapping past the last line fades the text
 * out, slides the panel back and deactivates the object. Start sets the off-screen offset, wires
 * the tap handler and shows a fixed two-line text list.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.Extensions.GameObjectExt;

namespace Assets.Scripts.App.Comp.RallarexHelp
{
    public class CharacterHelpView : MonoBehaviour
    {
        public GameObject TextHolder;
        public GameObject CoverPanel;
        public GameObject MainHolder;
        public Text TextField;
        private Single offsetWidth;
        private int textIndex;
        public List<String> textList { get; private set; }

        private void Awake()
        {

        }
        void Start()
        {
            textIndex = 0;
            var close = CoverPanel.GetComponent<Button>();
            close.onClick.AddListener(() => { OnCoverClick(); });
            Debug.Log("hi there _______________________________ *******************" + close);
            var width = MainHolder.transform.GetComponent<RectTransform>().rect.width;
            // The measured width is replaced by a fixed 370. That is the distance the panel starts
            // off to the left and the distance it returns to when hidden.
            width = 370f;
            offsetWidth = width;
            MainHolder.SetPosX(offsetWidth * -1);
            var cg = TextHolder.GetComponent<CanvasGroup>();
            cg.alpha = 0;
            InitAndShow(new string[] { "Pazarda satmam için odun toplamam gerekiyor. ", "Odunları toplayıp heybeye koymama yardımcı olabilirmisin ? " }.ToList());
            ShowAnimate();
        }

        private void OnCoverClick()
        {
            // Example with two lines: the first tap moves the index from 0 to 1 and shows the
            // second line. The second tap makes it 2, which equals Count, so the panel hides.
            textIndex++;
            if (textIndex >= textList.Count())
            {
                HideAndDestroy();
            }
            else
            {
                TextField.text = textList[textIndex];

            }
        }

        /// <summary>
        /// Shows textList[textIndex] immediately, so the list must hold at least textIndex + 1
        /// entries. Start resets textIndex to 0 before calling this.
        /// </summary>
        public void InitAndShow(List<String> textList)
        {
            this.textList = textList;
            TextField.text = textList[textIndex];
        }

        public void HideAndDestroy()
        {
            Debug.Log("hide and destroy olayı");
            HideAnimate(true);
        }


        public void ShowAnimate()
        {

            // The sequence steps run one after another: a 2 s slide to x = 0, then a 1 s fade of
            // the text alpha to 1.
            var s = DOTween.Sequence();
            s.Append(MainHolder.transform.DOMoveX(0, 2f));
            var d = TextHolder.GetComponent<CanvasGroup>();
            s.Append(DOTween.To(() => d.alpha, (x) => d.alpha = x, 1, 1f));
        }

        public void HideAnimate(Boolean destroyAfterAnimate)
        {
            var d = TextHolder.GetComponent<CanvasGroup>();
            var s = DOTween.Sequence();
            s.Append(DOTween.To(() => d.alpha, (x) => d.alpha = x, 0, 0.5f));
            s.Append(MainHolder.transform.DOMoveX(offsetWidth * -1, 1f));
            // Reverses ShowAnimate: a 0.5 s text fade-out, then a 1 s slide back to -offsetWidth,
            // and finally the GameObject is deactivated.
            s.OnComplete(() => { gameObject.SetActive(false); });
        }
    }
}
