/*
 * A settings popup with two mutually exclusive toggles, repeat single video and play through the
 * list, stored in CookieHelper.appCookie, plus a slide-in and slide-out animation. Start copies
 * the stored mode into the toggles before adding listeners, so this first sync does not write
 * back. Turning one mode on unchecks the other toggle, which fires that toggle's handler with
 * false. Turning a mode off leaves both modes off.
 */
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore;
using Assets.Scripts.App.Comp.SceneComp;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI
{
    public class MimetoVideoSettingsPopup :MonoBehaviour, IAlcWindow, IViewNode
    {
        public RectTransform rectTr;
        public bool IsOpen { get { return _isOpen; } }
        bool _isOpen;
        
		public Toggle repeatToggle;
        public Toggle playListToggle;
        
        private float showPosY ;
        private float hidePosY ;

        // Start is called before the first frame update
        void Start()
        {
            // Exactly one toggle starts on: repeat when repeatSingleVideo is set, the playlist
            // toggle otherwise.
            if(global::App.Dm.CookieHelper.appCookie.repeatSingleVideo) 
            {
               
                playListToggle.isOn = false;
                repeatToggle.isOn = true;
            }
            else
            {
                playListToggle.isOn = true;
                repeatToggle.isOn = false;

            }

			repeatToggle.onValueChanged.AddListener(RepeatModeChanged);
            playListToggle.onValueChanged.AddListener(PlayOnListModeChanged);
        }

        private void RepeatModeChanged(bool val)
        {
            global::App.Dm.CookieHelper.appCookie.repeatSingleVideo = val;
            if (val && global::App.Dm.CookieHelper.appCookie.autoPlayVideo)
            {
                // Unchecking the playlist toggle here calls PlayOnListModeChanged(false), which
                // already writes autoPlayVideo as false before the next line does so again.
                playListToggle.isOn = false;
                global::App.Dm.CookieHelper.appCookie.autoPlayVideo = false;
            }
        }  
       private void PlayOnListModeChanged(bool val)
        {
            global::App.Dm.CookieHelper.appCookie.autoPlayVideo = val;
            if (val && global::App.Dm.CookieHelper.appCookie.repeatSingleVideo )
            {
                repeatToggle.isOn = false;
                global::App.Dm.CookieHelper.appCookie.repeatSingleVideo = false;
            }
        }  

        public void Show(bool useTween = true)
        {
            if(_isOpen) { return; }
             _isOpen = true;
            gameObject.SetActive(true);
            // アニメーション            
            SetHideShowPos();

            rectTr.DOKill();
            // Uses the positions set just above with an OutBack ease; the DOKill before it stops
            // any unfinished hide slide.
            rectTr.DOAnchorPosY(hidePosY, showPosY, 1).SetEase(Ease.OutBack);
        }

        private void SetHideShowPos()
        {
            showPosY = -65;
            // Hide reads hidePosY, which is set only here; Hide returns early unless Show has run
            // first, so the value is always set by then.
            hidePosY = 600; 
        }

        public void Hide(bool useTween = true)
        {
            if(!_isOpen) { return; }
             _isOpen = false;
            // Deactivated after the slide ends; Show during that slide reactivates it and
            // stops the pending slide and its callback.
            rectTr.DOAnchorPosY(hidePosY, 1).SetEase(Ease.OutBack).OnComplete(()=>
            {                gameObject.SetActive(false);
            });
        }
        



    }
}
