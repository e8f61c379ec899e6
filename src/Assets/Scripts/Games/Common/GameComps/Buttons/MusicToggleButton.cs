/*
 * Two-state button that swaps its image between the on and off sprites on each click. It raises
 * onToggleChanged with the new state and resumes or pauses the music box mediator. Start wires the
 * click listener and applies initialState without touching the mediator.
 */
using Assets.Scripts.Mdl.MusicBox;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Common.GameComps.Buttons
{
    public class MusicToggleButton : MonoBehaviour
    {
        public Button btn;

        public Sprite onImage;
        public Sprite offImage;

        public delegate void ClickAction(bool val);

        public event ClickAction onToggleChanged;

        bool state = false;

        public bool initialState;

        public Image img;

        void Start()
        {
            btn.onClick.AddListener(() => { ToggleChanged(); });

            // state starts as false, so an initialState of false returns early in SetState: the
            // off sprite is not applied and onToggleChanged does not fire.
            SetState(initialState, false);
        }

        private void Awake()
        {
        }

        private void ToggleChanged()
        {
            var newState = !state;
            SetState(newState);
            Debug.Log("hi sdf asdf asd   " + state);
        }

        public void SetState(bool val, bool triggerMed = true)
        {
            // Repeated values are ignored, so listeners and the mediator only see real changes.
            if (state == val)
            {
                return;
            }

            state = val;

            if (val)
            {
                img.sprite = onImage;
            }
            else
            {
                img.sprite = offImage;
            }

            img.preserveAspect = true;

            if (onToggleChanged != null)
            {
                onToggleChanged(state);
            }
            // Passing false for triggerMed updates the image and the listeners without pausing or
            // resuming the music.
            if (triggerMed)
            {
                if (state)
                {
                    global::App.EvneMex.Facade.ins.GetMediator<MusicBoxMediator>().Resume();
                }
                else
                {
                    global::App.EvneMex.Facade.ins.GetMediator<MusicBoxMediator>().Pause();
                }
            }

        }
    }
}
