/*
 * Reveals a Text label one character per frame. SetTextWithAnim fills the label with a mask of the
 * same length that keeps whitespace and swaps every other character for one placeholder. Update
 * then overwrites the mask position by position with the real text until the cursor reaches the
 * end and the state becomes Filed. The mask, the target text and the cursor are shared by these
 * two methods.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.CommonUI.UIComps
{
    public class SmTypingText : MonoBehaviour
    {
        public enum SmTypingState
        {
            Showing,
            Hiding,
            Empty,
            Filed
        }

        private int cursorIndex;
        private int textLen;
        private SmTypingState currentState;
        private StringBuilder stackText;
        private string replaceText;
        private string currentText;

        public Text target;
        

        void Start()
        {
            cursorIndex = 0;
            // Start resets the state to Empty, so SetTextWithAnim has to be called after Start or
            // its animation never runs.
            currentState = SmTypingState.Empty;
            if (!target)
            {
                target = GetComponent<Text>();
            }
        }

        public void PlayHideTextAnim()
        {
            
        }

        public void SetTextWithAnim(string text)
        {
            target.text = "";
            replaceText = text;
            textLen = text.Length;
            stackText = new StringBuilder( textLen);

            this.cursorIndex = 0;

            // Built from a fixed code point; every non-whitespace character shows this same
            // placeholder until it is revealed.
            char letterSymbol = char.ConvertFromUtf32(65)[0];
            for (int i = 0; i < textLen; i++)
            {
                char letter = text[i];
                // Kept whitespace holds the word breaks in place while the letters are hidden.
                if(char.IsWhiteSpace(letter))
                {
                    stackText.Append(letter);
                }
                else
                {
                    stackText.Append(letterSymbol);
                }
            }

            target.text = stackText.ToString();

            currentState = SmTypingState.Showing;
        }

        public void ChangeTextAnim(string text)
        {

        }

        private void Update()
        {
            if(currentState==SmTypingState.Showing)
            {
                // For an empty string textLen is 0, so the first Update finishes at once.
                if (cursorIndex >= textLen)
                {
                    OnShowCompleted();
                    return;
                }

                char letter = replaceText[cursorIndex];

                stackText[cursorIndex] = letter;

                target.text = stackText.ToString();
                
                cursorIndex++;
                return;
            }
        }

        private void OnShowCompleted()
        {
            currentState = SmTypingState.Filed;
            currentText = replaceText;
        }
    }
}
