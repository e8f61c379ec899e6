using Assets.Scripts.Games.SearchPuzzle.gameModel;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.SearchPuzzle.gameUI
{
    public class SpListItemView : MonoBehaviour
    {
        public SPWordEntity model;
        public Text label;
        public Button btn;
        public Image tickImg;
        public Image bgImg;

        void Start()
        {
            tickImg.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the tick and fades the tick image in from transparent over one second, while the
        /// background fades in.
        /// </summary>
        public void EntityFoundAction()
        {
            tickImg.gameObject.SetActive(true);
            bgImg.DOFade(1, 1);
            tickImg.DOFade(0, 1, 1);
            label.DOColor(Color.red, 1);
            label.GetComponent<Shadow>().enabled = false;
        }

        public void InitItem(SPWordEntity _model)
        {
            model = _model;
            this.label.text = _model.wordText.text;
        }
    }
}
