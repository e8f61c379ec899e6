/*
 * Two-state button. Start hooks the Button click to invert the state, caches the Image and applies
 * initialState. SetState updates the sprite and the optional label text, then raises
 * onToggleChanged on each real change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.App.Comp.AlcUI.UIButtons
{
    public class ToggleButton : MonoBehaviour
    {

        public delegate void ClickAction(bool val);
        public event ClickAction onToggleChanged;
        public Sprite onImage;
        public Sprite offImage;

        /// <summary>
        /// Starts false. An initialState of false therefore hits SetState's early return: no
        /// sprite, no text and no event. An initialState of true applies onImage and onText and
        /// fires the event.
        /// </summary>
        bool state;
        public bool initialState;
        private Image img;

        [SerializeField]
        Text targetLabel;
        public string onText;
        public string offText;

        public bool isSelected
        {
            get
            {
                return state;
            }
        }

        void Start()
        {
            this.GetComponent<Button>().onClick.AddListener(() =>
            {
                ToggleChanged();
            });

            // img is assigned only here, so SetState needs Start to have run before it sets a
            // sprite.
            img = this.GetComponent<Image>();
            SetState(initialState);

        }

        private void ToggleChanged()
        {

            var toggleState = !state;

            SetState(toggleState);
        }

        public void SetState(bool val)
        {

            if (state == val)
            {
                return;
            }
            state = val;


            // A missing sprite or label leaves that part unchanged while the state still updates.
            if (val)
            {
                if (onImage)
                {
                    this.img.sprite = onImage;
                }
                if (targetLabel)
                {
                    this.targetLabel.text = onText;
                }
            }
            else
            {
                if (offImage)
                {
                    this.img.sprite = offImage;
                }
                if (targetLabel)
                {
                    this.targetLabel.text = offText;
                }
            }
            if (onToggleChanged != null)
            {
                onToggleChanged(state);
            }
        }
    }
}
