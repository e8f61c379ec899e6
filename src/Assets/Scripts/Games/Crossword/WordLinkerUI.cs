/*
 * Runs the letter wheel: a ring of letter buttons that the player links by dragging, drawn with a
 * line renderer. Each letter view passes pointer down, enter, up and drag to the WordLinkerUI
 * above it. A press enables input. Each newly entered letter is added to typedWord and sent to
 * BoardManager one character at a time, and dragging keeps the line's last point under the finger.
 * Release sends the whole string and resets everything. GenerateLetterViews rebuilds the wheel for
 * a word, padding it with random distinct letters and shuffling them.
 */
using Assets.Scripts.Common.Extensions.GameObjectExt;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Crossword
{
    public class WordLinkerLetterUI : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IDropHandler
    {
        private WordLinkerUI parent;
        public char letter;
        private TextMeshProUGUI textView;

        void Awake()
        {
            parent = GetComponentInParent<WordLinkerUI>();
            textView = GetComponent<TextMeshProUGUI>();
        }

        public void SetParams(char letter)
        {
            this.letter = letter;
            textView.text = letter.ToString();
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            Debug.Log("OnPointerUp");
            parent?.OnFingerUp(this);
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            Debug.Log("OnPointerDown");
            parent?.OnFingerDown(this);
        }
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            Debug.Log("OnPointerEnter");
            parent?.OnFingerEnteredLetter(this);
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            Debug.Log("OnPointerExit");
        }

        public void OnDrag(PointerEventData eventData)
        {
            Debug.Log("OnDrag " + letter);
            parent.OnDrag(eventData);
        }

        public void OnDrop(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
        }
    }

    public class WordLinkerUI : MonoBehaviour
    {
        private RectTransform rectTransform;
        public List<WordLinkerLetterUI> letterViews;
        public GameObject letterViewPrefab;
        public Transform lettersContainer;
        List<char> mixedChars;

        public UILineRenderer lineRenderer;
        public string typedWord = "";
        bool inputEnabled = false;


        WordLinkerLetterUI lastTypedLetter;
        public float lettersDistributionRadius;

        private bool middlePivotUsed = false;

        void Start()
        {
            rectTransform = GetComponent<RectTransform>();

            var height = Screen.height;
            Debug.Log("width:: " + height);

            var r = 220f;
            var d = 1080f;
            // The radius scales with screen height at 220 per 1080 pixels, so a 2160-pixel-high
            // screen gives 440.
            var rad = height / (d / r);
            lettersDistributionRadius = rad;
        }


        public void GenerateLetterViews(string word)
        {
            // Old letter views are destroyed and the list is replaced, so letterViews holds only
            // the current word's letters.
            foreach (Transform child in lettersContainer)
            {
                Destroy(child.gameObject);
            }
            letterViews = new List<WordLinkerLetterUI>();
            PrepareMixedChars(word);
            foreach (var letter in mixedChars)
            {
                var letterGo = Instantiate(letterViewPrefab, lettersContainer).GetComponent<WordLinkerLetterUI>();
                letterGo.gameObject.SetActive(true);
                letterGo.SetParams(letter);
                letterViews.Add(letterGo);
            }
            // Uses lettersDistributionRadius as it currently stands, which Start overwrites from
            // the screen height.
            PositionObjectsToCircle(transform.position, lettersDistributionRadius, letterViews);

        }

        private void PrepareMixedChars(string word)
        {
            mixedChars = new List<char>();
            //fill the word chars
            for (int i = 0; i < word.Length; i++)
            {
                // Duplicate letters collapse, so "LEVEL" contributes only L, E and V.
                if (mixedChars.IndexOf(word[i]) == -1)
                {
                    mixedChars.Add(word[i]);
                }
            }

            // Random distinct letters from LetterSet pad the set to seven. A word with seven or
            // more distinct letters gets no padding.
            while (mixedChars.Count < 7)
            {
                char stuffChar = LetterSet.letters[Random.Range(0, LetterSet.letters.Length)];
                if (mixedChars.IndexOf(stuffChar) == -1)
                {
                    mixedChars.Add(stuffChar);
                }
            }

            Shuffle(mixedChars);

        }

        public void OnFingerUp(WordLinkerLetterUI letter)
        {

            // Release clears the cursor, the pivot flag and the line points, and sends typedWord
            // only when at least one letter was picked.
            lastTypedLetter = null;
            inputEnabled = false;
            middlePivotUsed = false;
            lineRenderer.Points = new Vector2[0];

            if (typedWord.Length > 0)
                BoardManager.Instance.SendStringToWordLinker(typedWord);
            typedWord = "";
            lineRenderer.enabled = false;
        }

        public void OnDrag(PointerEventData pointerEvent)
        {
            Debug.Log("OnDrag mousePosition " + Input.mousePosition);

            Vector2 localpoint;
            // Converts the mouse position into this rect's local space without a camera.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                rectTransform,
                Input.mousePosition,
                null,
                out localpoint
                );
            Debug.Log("OnDrag localpoint " + localpoint);
            var list = new List<Vector2>(lineRenderer.Points);
            // Only the trailing point follows the pointer, so at least one point must exist. The
            // first letter entered through OnFingerDown adds two.
            list[lineRenderer.Points.Length - 1] = new Vector2(localpoint.x, localpoint.y);

            lineRenderer.Points = list.ToArray();
        }

        public void OnFingerDown(WordLinkerLetterUI letter)
        {
            inputEnabled = true;
            // inputEnabled is raised before the shared entry path so that the pressed letter
            // itself is recorded.
            OnFingerEnteredLetter(letter);
            lineRenderer.enabled = true;
        }

        public void OnFingerEnteredLetter(WordLinkerLetterUI letter)
        {
            if (inputEnabled)
            {
                // Entering the last letter again is normally ignored, but it is let through right
                // after '?' was entered.
                bool isMiddlePivotException = (letter == lastTypedLetter) && middlePivotUsed;

                if (letter != lastTypedLetter || isMiddlePivotException)
                {
                    // A character outside LetterSet still extends the line, but it is not typed or
                    // sent and does not become lastTypedLetter.
                    if (LetterSet.letters.Contains(letter.letter))
                    {
                        lastTypedLetter = letter;
                        typedWord += letter.letter;
                        BoardManager.Instance.SendCharToWordLinker(letter.letter);
                    }

                    var list = new List<Vector2>(lineRenderer.Points);

                    // The first letter adds its point twice: one fixed vertex and one trailing
                    // point that OnDrag moves. Later letters pin the trailing point on the letter
                    // and add a new trailing copy.
                    if (list.Count == 0)
                    {
                        list.Add(letter.transform.localPosition);
                        list.Add(letter.transform.localPosition);
                    }
                    else
                    {
                        list[list.Count - 1] = letter.transform.localPosition;
                        list.Add(letter.transform.localPosition);
                    }

                    // if we are moving from the middle pivot and the middle letter is repeated
                    if (isMiddlePivotException)
                    {
                        // Nudges the third-from-last point off the exact origin so that the
                        // removal just below keeps it.
                        list[list.Count - 3] = new Vector2(0.01f, 0);
                    }
                    if (middlePivotUsed) // used, so remove
                    {
                        // Every point exactly at local (0, 0) is dropped once the entry after '?'
                        // arrives.
                        list.RemoveAll(delegate (Vector2 vec) { return vec.x == 0 && vec.y == 0; });
                        middlePivotUsed = false;
                    }
                    if (letter.letter == '?')
                    {
                        middlePivotUsed = true; // use pivot, so you need to remove it before next letter;
                    }

                    lineRenderer.Points = list.ToArray();
                }
            }
        }

        void PositionObjectsToCircle(Vector3 center, float radius, List<WordLinkerLetterUI> objects)
        {
            // Letters are spaced evenly, starting straight above the centre (sin 0, cos 1) and
            // going clockwise. Seven letters sit about 51.4 degrees apart.
            float angleStep = 360.0f / objects.Count;

            for (int i = 0; i < objects.Count; i++)
            {
                float angle = i * angleStep;

                Vector3 position;
                position.x = center.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad);
                position.y = center.y + radius * Mathf.Cos(angle * Mathf.Deg2Rad);
                position.z = center.z;

                objects[i].transform.position = position;
            }
        }

        public void Shuffle<T>(IList<T> list)
        {
            // A Fisher-Yates shuffle in place: each step swaps position n with a random index from
            // 0 to n. A new System.Random is created on every call.
            System.Random rnd = new System.Random();
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rnd.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
