/*
 * Two-state button backed by a nullable state. Awake hooks the click to flip the state, finds a
 * child Text if label is unset, and applies initialState unless a state already exists. SetState
 * swaps the button image and can raise onToggleChanged. A SetState call before Awake only records
 * its value into initialState, and Awake later applies it without raising the event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.App.Comp.AlcUI.UIButtons
{
    public class TextToggleButton : MonoBehaviour
    {
        public delegate void ClickAction(bool val);
        public event ClickAction onToggleChanged;
        public Sprite onSprite;
        public Sprite offSprite;

        public string onText;
        public string offText;

        public Text label;

        /// <summary>
        /// Null means no state has been applied yet.
        /// </summary>
        bool? state;
        public bool initialState;
        private Button btn;
        private bool isAwakeCalled;

        private void Awake()
        {
            this.isAwakeCalled = true;
            btn = this.GetComponent<Button>();
            this.btn.onClick.AddListener(() =>
            {
                ToggleChanged();
            });
            if (label == null)
            {
                this.label = this.GetComponentInChildren<Text>();
            }
            if (!state.HasValue)
            {
                SetState(initialState, false);
            }
        }


        // Start is called before the first frame update
        void Start()
        {

        }

        private void ToggleChanged()
        {

            // state == true is false for null, so both null and false toggle to true.
            var toggleState = !(state == true);

            SetState(toggleState, true);
        }
        public void SetState(bool val, bool triggerEvent = true)
        {
            if (state == val)
            {
                return;
            }
            state = val;
            // Before Awake, btn is not set. The value is parked in initialState, and state is
            // reset to null so that Awake's HasValue check still applies it.
            if (!isAwakeCalled)
            {
                Debug.Log("awake henuz cagirlmadi");
                this.initialState = val;
                state = null;

                return;
            }
            else
            {
                Debug.Log("awake  has beed called :" + val);
            }
            // A true state displays offSprite and a false state displays onSprite.
            if (val)
            {
                this.btn.image.sprite = offSprite;
            }
            else
            {
                this.btn.image.sprite = onSprite;
            }
            // Because of the early return on an equal value, the event fires only on a real
            // change.
            if (triggerEvent && onToggleChanged != null)
            {
                onToggleChanged(state.Value);
            }
        }
    }
}
