/*
 * Lays out the PC version of the video scene as a playlist screen and a media screen, switching
 * between them with fades. SetSceneDm resolves the player from mimetoRef or from a component on
 * mimetoHolderRef, applies the saved volume and wires the playlist. A click on the list selects a
 * chapter, switches to the media state and plays through the player. The home button returns to
 * the list and stops the video. The static overrideSceneResDm lets a video open directly, and it
 * is used once. Start captures the rect buffers that RegionModeAction later applies.
 */
using Assets.Scripts.App.Comp;
using Assets.Scripts.App.Comp.AlcUI.UIButtons;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Mdl.Media.Video.Core;
using Assets.Scripts.Mdl.Media.Video.PlayList;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using Assets.Scripts.Mdl.Media.Video.characterVideo;
using App.EvneMex;
using App.Dm;
using DG.Tweening;
using Lms.Dm;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Video
{
    public class MimetoPcSceneHelper : MonoBehaviour
    {
        public RectTransform canvasRect;
        public RectTransform mediaRect;
        public RectTransform mediaHolderRect;
        public RectTransform uiRect;
        public MIMETOScene mimetoRef;
        public GameObject mimetoHolderRef;
        /// <summary>
        /// Set in SetSceneDm; the volume, list and home actions all go through it, so they need
        /// SetSceneDm to have run.
        /// </summary>
        public IMimetoPlayer mimeto;
        public VideoPcUIView uiView;
        public RectTransform fullScreenHolder;
        /// <summary>
        /// Captured from mediaRect and uiRect in Start and applied again by RegionModeAction after
        /// a full-screen switch.
        /// </summary>
        RectBuffer mediaBuffer;
        RectBuffer uiBuffer;
        SceneResDm sceneDm;
        public bool onListMode = true;
        public MimetoPcPlayListComp playList;
        public CanvasGroup mediaCanvasGroup;
        public PcCharacterVideoView characterVideoView;
        /// <summary>
        /// Static, so any caller can ask for a video to open directly. SetSceneDm reads it and
        /// clears it even when its type is not a content video.
        /// </summary>
        public static SceneResDm overrideSceneResDm = null;
        
        /// <summary>
        /// An mimetoRef set in the scene wins; otherwise the player is looked up on mimetoHolderRef.
        /// </summary>
        public void SetSceneDm(SceneResDm sceneDm)
        {
            this.sceneDm = sceneDm;
            if (mimetoRef != null)
            {
                mimeto = mimetoRef;
            }
            else
            {
                mimeto = mimetoHolderRef.GetComponent<IMimetoPlayer>();    
            }

            // The cookie and slider hold 0–1 while the player takes 0–100, so a stored 0.5 becomes
            // 50.
            var volumeVal = CookieHelper.appCookie.videoVolume;
            uiView.volumeSlider.value = volumeVal;
            mimeto.SetVolume(volumeVal*100f);
            
            if (playList)
            {
                playList.InitComp(sceneDm);
                playList.clickAction = OnListClick;
                if (playList.backButton)
                {
                    playList.backButton.onClick.AddListener(delegate(){ BackBtnAction(); });
                }
            }

            // With an override, the media view stays shown and the return skips HideView; without
            // one, the list stays and the player controls are hidden.
            if (overrideSceneResDm != null)
            {
                if (overrideSceneResDm.GetSceneType() == SceneType.LmsContentVideo)
                {
                    SwitchToMediaState();
                    mimeto.PlaySceneMedia(overrideSceneResDm);
                }
                overrideSceneResDm = null;
                return;
            }
            uiView.HideView();
        }

        /// <summary>
        /// Stops and destroys the player's object before firing the command to return to the map
        /// menu.
        /// </summary>
        void BackBtnAction()
        {
            var player = mimeto.GetPlayer();
            if (player)
            {
                player.Stop(true);
                Destroy(player.gameObject);
            }
            Facade.ins.Fire(new App.Commands.SceneCommand(){action = SceneAction.BacktoMapMenu});
        }

        /// <summary>
        /// The key selects a chapter; the content node taken from PopContentNode is played in the
        /// media state.
        /// </summary>
        void OnListClick(string key)
        {
            var lmsMgr = Mdl.Lms.Services.LmsDataService.ins;
            lmsMgr.SetChapter(key);
            var contentNode = lmsMgr.PopContentNode();
            
            SwitchToMediaState();
            mimeto.PlaySceneMedia(contentNode.sceneNode);
        }
        
        
        
        /// <summary>
        /// The buffers must be created here, before RegionModeAction can run. The media group
        /// starts invisible until SwitchToMediaState fades it in.
        /// </summary>
        void Start()
        {
            mediaBuffer = RectBuffer.Create(mediaRect);
            uiBuffer = RectBuffer.Create(uiRect);
            uiView.volumeSlider.onValueChanged.AddListener(OnVolumeChanged);
            if (mediaCanvasGroup)
            {
                mediaCanvasGroup.alpha = 0;    
            }                   
        }

        /// <summary>
        /// Stores the 0–1 value in the cookie so SetSceneDm applies it next time.
        /// </summary>
        void OnVolumeChanged(float val)
        {
            CookieHelper.appCookie.videoVolume = val;
            mimeto.SetVolume(val*100f);
        }
     

        /// <summary>
        /// Centers the media rect's anchors and pivot, then applies the buffered layouts.
        /// </summary>
        public void RegionModeAction()
        {
            mediaRect.anchorMin = new Vector2(0.5f, 0.5f);
            mediaRect.anchorMax = new Vector2(0.5f, 0.5f);
            mediaRect.offsetMax = Vector2.zero;
            mediaRect.offsetMin = Vector2.zero;
            mediaRect.pivot = new Vector2(0.5f, 0.5f);
            
            mediaBuffer.SetBufferValues();
            uiBuffer.SetBufferValues();
            
            mediaRect.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// Moves the media and UI under fullScreenHolder, stretches the media to fill it and places
        /// the UI 30 units up from its anchor.
        /// </summary>
        public void FullModeAction()
        {
            mediaRect.SetParent(fullScreenHolder);

            mediaRect.anchorMin = Vector2.zero;
            mediaRect.anchorMax = Vector2.one;
            mediaRect.offsetMax = Vector2.zero;
            mediaRect.offsetMin = Vector2.zero;
            mediaRect.anchoredPosition = Vector2.zero;
            mediaRect.localScale = new Vector3(1f, 1f, 1f);

            uiRect.SetParent(fullScreenHolder);
            Vector2 v = uiRect.anchoredPosition;
            v.y = 30;
            v.x = 0;
            uiRect.anchoredPosition = v;
        }

        /// <summary>
        /// Fades the media out over 1 second, stops it from taking input and stops the video.
        /// </summary>
        public void SwitchToListState()
        {
            playList.ShowView();
            if (mediaCanvasGroup)
            {
                mediaCanvasGroup.blocksRaycasts = false;
                mediaCanvasGroup.DOFade(0, 1);    
            }
            
            onListMode = true;
            mimeto.StopMedia();
            uiView.HideView();
        }
        
        /// <summary>
        /// Fades the media in over 1 second and shows the player controls; it does not start
        /// playback itself.
        /// </summary>
        public void SwitchToMediaState()
        {
            playList.HideView();
            if (mediaCanvasGroup)
            {
                mediaCanvasGroup.blocksRaycasts = true;
                mediaCanvasGroup.DOFade(1, 1);    
            }
            uiView.ShowView(true);
          
            onListMode = false;
        }

        /// <summary>
        /// Called from MIMETOScene.BackHandler; in list mode it does nothing.
        /// </summary>
        public void HomdeBtnAction()
        {
            if (!onListMode)
            {
                SwitchToListState();
            }
           
        }
    }
}
