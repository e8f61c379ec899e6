/*
 * Shows the music box as a panel that slides in from above over a fading cover, with one button
 * per track plus play/pause, previous and next controls. Every click goes to the mediator reached
 * through Alc.ins.musicBox, and the mediator calls back into OnSoundStateChanged and
 * UpdatePlayingLabel to keep the toggle and title in step. viewState steps through ShowAnimPlaying
 * to Visible on show, and through HideAnimPlaying to Deactive on close.
 */
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows;
using Assets.Scripts.App.Comp.AlcUI.UIButtons;
using Assets.Scripts.App.Dm;
using Assets.Scripts.Mdl.MusicBox;
using Assets.Scripts.Mdl.MusicBox.MBUI;
using DG.Tweening;
using System.Collections.Generic;
using App.EvneMex;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.MusicBox
{
    public class MusicBoxView : MonoBehaviour, IMedView, IViewNode
    {
        public WindowViewState viewState;
        public Button coverPanel;
        public GameObject boxPanel;

        private float beginPosY;
        /// <summary>
        /// Set by InitListView; the mediator checks it so that the list and its listeners are built
        /// only once.
        /// </summary>
        public bool isListInit { get; private set; }
        MusicBoxListItem currItemView;
        private List<AudioBundleFileDm> fileList;
        private List<MusicBoxListItem> viewList;

        public GameObject ListBoxItemPrefab;
        public GameObject scollContent;
        public Text currPlayingLabel;
        public Button closeButton;
        public TextToggleButton playPauseBtn;
        public Button prevBtn;
        public Button nextBtn;
        /// <summary>
        /// Set in OnDestroy so a show tween that finishes after destruction does not update
        /// viewState.
        /// </summary>
        private bool _isDestroyed;
        void Start()
        {
            beginPosY = TweenTarget().transform.position.y;
            _isDestroyed = false;
            closeButton.onClick.AddListener(() => { med.ClosePanel(); });
            // Taps on the cover during either animation are ignored, since only Visible closes the
            // panel.
            coverPanel.onClick.AddListener(() =>
            {
                if (viewState == WindowViewState.Visible)
                {
                    med.ClosePanel();
                }
            });
        }

        /// <summary>
        /// Looked up on each use rather than stored.
        /// </summary>
        MusicBoxMediator med { get { return Alc.ins.musicBox; } }

        public void InitListView(List<AudioBundleFileDm> mp3FileList)
        {
            isListInit = true;
            viewState = WindowViewState.Deactive;
            fileList = mp3FileList;
            viewList = new List<MusicBoxListItem>();

            int i = 0;
            foreach (AudioBundleFileDm dm in fileList)
            {
                GameObject obj = Instantiate(ListBoxItemPrefab);
                obj.transform.SetParent(scollContent.transform, false);
                obj.gameObject.SetActive(true);
                MusicBoxListItem listItem = obj.GetComponent<MusicBoxListItem>();
                Button itemBtn = obj.GetComponent<Button>();

                // Copied per iteration because the closure would otherwise see the final value of
                // the shared counter i; items are numbered from 1.
                int _index = i;
                itemBtn.onClick.AddListener(() => { OnListClicked(dm, _index); });
                listItem.InitListItem(dm, i + 1);
                viewList.Add(listItem);

                i++;
            }
            // Hidden after cloning; the clones were activated above, so they stay visible.
            ListBoxItemPrefab.gameObject.SetActive(false);
            // Attached inside the one-time list setup, so each click fires its handler once.
            playPauseBtn.onToggleChanged += PlayPauseBtn_onToggleChanged;
            nextBtn.onClick.AddListener(() => { med.PlayNext(); });
            prevBtn.onClick.AddListener(() => { med.PlayPrev(); });
        }

        private void PlayPauseBtn_onToggleChanged(bool val)
        {
            if (val)
            {
                med.ResumeClickAction();
            }
            else
            {
                med.PauseClickAction();
            }
        }

        /// <summary>     USE BY MEDIATOR     </summary>    
        public void OnSoundStateChanged(AudioState _state)
        {

            Debug.Log(Time.time + " : audio State  : " + _state.ToString());

            // Finished and Paused show the toggle off, Preparing and Playing show it on; Idle
            // leaves it unchanged.
            if (_state == AudioState.Finished || _state == AudioState.Paused)
            {
                playPauseBtn.SetState(false, false);
                return;
            }
            if (_state == AudioState.Preparing || _state == AudioState.Playing)
            {
                playPauseBtn.SetState(true, false);
            }
        }


        public bool ViewReady()
        {
            return true;
        }


        public void DestroyView()
        {
            viewState = WindowViewState.Destroyed;
        }

        public void OnShowAnimComleted()
        {
            
        }

        void OnListClicked(AudioBundleFileDm dm, int index)
        {
            med.PlaySound(index, 1f);
        }

        public void Pause()
        {

        }

        public void Resume()
        {
        }

        public void ShowView()
        {
            viewState = WindowViewState.ShowAnimPlaying;
            // Example: Screen.height 1080 with scale 0.5 gives a panel height of 540 - 30 = 510,
            // placed one panel height up and slid down to 3.
            float posY = Screen.height;
            float ratio = FenbetoCanvasRect.GetScale("MusicBox");
            posY *= ratio;
            posY -= 60 * ratio;
            GameObject tweenTarget = TweenTarget();
            CanvasGroup cg = tweenTarget.GetComponent<CanvasGroup>();
            cg.alpha = 0f;

            RectTransform rt = TweenTarget().transform as RectTransform;
            Vector2 size = rt.sizeDelta;
            size.y = posY;
            rt.sizeDelta = size;

            rt.anchoredPosition = new Vector2(0, rt.rect.height);

            cg.DOFade(1f, .6f);
            rt.DOAnchorPosY(6 * ratio, 1f).OnComplete(() =>
            {
                if (!_isDestroyed)
                {
                    viewState = WindowViewState.Visible;
                    OnShowAnimComleted();
                }
            });
            CanvasGroup coverPanelCg = coverPanel.GetComponent<CanvasGroup>();
            coverPanelCg?.DOFade(1, .5f);
        }

        public void ClosePanel(bool useTween = true)
        {
            viewState = WindowViewState.HideAnimPlaying;
            GameObject tweenTarget = TweenTarget();
            CanvasGroup cg = tweenTarget.GetComponent<CanvasGroup>();
            if (useTween)
            {
                cg.DOFade(0f, .6f);
            }
            else
            {
                cg.alpha = 0;
            }

            RectTransform rt = TweenTarget().transform as RectTransform;
            CanvasGroup coverPanelCg = coverPanel.GetComponent<CanvasGroup>();
            if (useTween)
            {
                // Starts from the shown position 6 * scale, slides up by the panel height, then
                // deactivates the object.
                float ratio = FenbetoCanvasRect.scaleMap["MusicBox"];
                rt.anchoredPosition = new Vector2(0, 6 * ratio);
                rt.DOAnchorPosY(rt.rect.size.y, 1f).OnComplete(() =>
                {
                    viewState = WindowViewState.Deactive;
                    this.gameObject.SetActive(false);
                });
                coverPanelCg.DOFade(0, .5f);
            }
            else
            {
                // Without the tween, the same end state is set at once.
                Vector2 pos = rt.anchoredPosition;
                pos.y = rt.rect.size.y;
                rt.anchoredPosition = pos;
                coverPanelCg.alpha = 0;
                viewState = WindowViewState.Deactive;
                this.gameObject.SetActive(false);
            }
        }

        public GameObject TweenTarget()
        {
            return boxPanel;
        }

        void OnEnable()
        {
            // Re-syncs the label and the toggle with the mediator's current state, which needs
            // audioState to exist already.
            Debug.Log(Time.time + "  OnEnable cagirildi .  " + med.audioState.Value);
            UpdatePlayingLabel();
            OnSoundStateChanged(med.audioState.Value);
        }

        public void UpdatePlayingLabel()
        {
            if (currPlayingLabel && med.currentAudioDm != null)
            {
                currPlayingLabel.text = med.currentAudioDm.GetFullText();
            }
        }

        void OnDestroy()
        {
            viewState = WindowViewState.Destroyed;
            _isDestroyed = true;
            currItemView = null;
            fileList = null;
        }

    }
}
