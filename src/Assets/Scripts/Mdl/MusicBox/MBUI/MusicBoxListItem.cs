/*
 * Shows one audio file as a list row and reflects its playback state. InitListItem binds the model
 * and, once start completes, fills the labels and sets dm.targetView to this row. The model can
 * then push states through AudioStateUpdated. A state change switches the loader and play/pause
 * icon. Every call also applies the selection tint from dm.isSelected. Enable, disable and destroy
 * keep dm.targetView pointing at the visible row or null.
 */
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using App.EvneMex;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.MusicBox.MBUI
{
    public class MusicBoxListItem : SmObservableTriggerBase
    {
        public Text textField;
        public Text ownerField;
        public Text timeField;
        public Text iconField;

        public int index;
        
        public AudioBundleFileDm dm;
        
        Image imgComp;
        Color initialColor;
        public MimetoCircleLoading circleLoading;
        bool selectionActive;
        /// <summary>
        /// The last state handled, so repeated reports of the same state do not redo the icon and
        /// loader changes.
        /// </summary>
        private AudioState _lastState;
        public AudioState currState
        {
            get { return dm.currState; }
        }

        /// <summary>
        /// Paused and Finished both show the ended icon, Preparing shows the loader and Playing
        /// hides it. The selection tint is checked on every call, even when the state did not
        /// change.
        /// </summary>
        public void AudioStateUpdated(AudioState value)
        {
            if (value != _lastState)
            {
                _lastState = value;
                if(value == AudioState.Preparing)
                {
                    PreloadStart();
                }
                
                else if (value == AudioState.Finished)
                {
                    DidPlayEnded();
                }
                else if (value == AudioState.Playing)
                {
                    DidPlayStart();
                }
                else if (value == AudioState.Paused)
                {
                    DidPlayEnded();
                }
            }
            
            if(dm != null)
            {
                if (dm.isSelected)
                {
                    AddSelection();
                }
                else
                {
                    RemoveSelection();
                }
            }
            
        }
        /// <summary>
        /// Label setup waits until start completes, so the text fields are ready; index 3 with
        /// title T shows "3. T". Without an owner, the owner field is hidden and the title height
        /// grows to 67 to fill the row.
        /// </summary>
        public void InitListItem(AudioBundleFileDm dm, int index)
        {
            this.dm = dm;
            selectionActive = false;
            _lastState = AudioState.Idle; 
            this.index = index;
            StartAsObservable().Subscribe(x => { }, delegate
            {
                textField.text = index + ". " + dm.Title;
                timeField.text = dm.DurationText();
                if(!string.IsNullOrEmpty(dm.Owner))
                {
                    ownerField.text = dm.Owner;
                }
                else
                {
                    ownerField.gameObject.SetActive(false);
                    Vector2 size = textField.rectTransform.sizeDelta;
                    size.y = 67;
                    textField.rectTransform.sizeDelta = size;
                }
                
                dm.targetView = this;
                imgComp = GetComponent<Image>();
                // The parsed color is kept in initialColor, which RemoveSelection fades back to.
                ColorUtility.TryParseHtmlString("#FFFFFF", out initialColor);
                imgComp.color = initialColor;
                if (circleLoading)
                {
                    circleLoading.ShowView();
                }
                // Syncs the row with the model's current state right after binding.
                AudioStateUpdated(dm.currState);
            });
        }

        /// <summary>
        /// Releases the model's view reference while hidden, so updates are not sent to an inactive
        /// row.
        /// </summary>
        void OnDisable()
        {
            if (dm!=null)
            {
                dm.targetView = null;
            }
        }

        /// <summary>
        /// Re-syncs state only when no other row claimed the model, then takes the reference back.
        /// </summary>
        void OnEnable()
        {
            if(dm != null)
            {
                if (dm.targetView == null)
                {
                    AudioStateUpdated(dm.currState);
                }
                dm.targetView = this;
            }
        }

        /// <summary>
        /// Guarded by selectionActive so a repeated call does not restart the 1-second fade to the
        /// selection color.
        /// </summary>
        internal void AddSelection()
        {
            if (selectionActive == false)
            {
                selectionActive = true;
                Color c = Color.white;
                ColorUtility.TryParseHtmlString("#DDDDDD",out c);
                imgComp.DOColor(c, 1f);
            }
        }

        /// <summary>
        /// Hides a loader still showing for a preparing clip, resets the icon and fades back to the
        /// color from InitListItem.
        /// </summary>
        public void RemoveSelection()
        {
            if (selectionActive)
            {
                selectionActive = false;
                
                if (currState == AudioState.Preparing && circleLoading)
                {
                    circleLoading.HideView();
                }
                
                DidPlayEnded();
                imgComp.DOColor(initialColor, 1f);
            }
        }
        void DidPlayEnded()
        {
            iconField.text = "\uF04B";
        }

        void DidPlayStart()
        {
            if (circleLoading)
            {
                circleLoading.HideView();
            }
            iconField.text = "\uF04C";
        }

        public void PreloadStart()
        {
            if (circleLoading)
            {
                circleLoading.gameObject.SetActive(true);
                circleLoading.ShowView();
            }
        }

        /// <summary>
        /// Hides the loader without changing the icon.
        /// </summary>
        public void OnClipReady()
        {
            if (circleLoading)
            {
                circleLoading.HideView();
            }
        }

        protected override void RaiseOnStart()
        {}
        
        protected override void RaiseOnAwake()
        {}

        /// <summary>
        /// Breaks the link in both directions when the row is destroyed.
        /// </summary>
        protected override void RaiseOnCompletedOnDestroy()
        {
            if(dm != null)
            {
                dm.targetView = null;
                dm = null;
            }
        }
    }
}
