/*
 * Shows one letter of the search grid: InitCell keeps the letter entity and writes its character
 * to the label, and FoundAction turns the label white once its word is found. DebugDraw and
 * HoverAction have empty bodies.
 */
using Assets.Scripts.Games.SearchPuzzle.gameModel;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.SearchPuzzle.gameObjects
{
    public class SPGridCellView : MonoBehaviour
    {
        public SpLetterEntity model;
        public Text label;
        public Image hoverImg;
        public Image bgImg;
        public RectTransform rect;

        public void InitCell(SpLetterEntity vm)
        {
            this.model = vm;
            this.label.text = vm.letter.ToString();
        }

        public void DebugDraw(SPDirection direction)
        {
        }

        public void HoverAction()
        {
        }

        public void FoundAction()
        {
            label.color = Color.white;
        }
    }
}
