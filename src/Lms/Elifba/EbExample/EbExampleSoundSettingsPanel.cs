/*
 * Drives the sound settings pop-up, which offers a pair of play-mode toggles (play all / play one)
 * and three speaker-mode toggles (both, teacher, student). Each set behaves like a radio group and
 * writes its choice into static fields on EbExampleSoundPlayer, then raises onSoundModeChange or
 * onSpeakerModeChange. InitPanel must run before any toggle is used, because it builds the speaker
 * toggle map, syncs the toggles from the shared static state and sets the panel height. Show and
 * Hide slide the panel vertically with DOTween and track the open state.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lms.Elifba.EbSound;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore;
using Assets.Scripts.App.Comp.SceneComp;
using System.Linq;

namespace Lms.Elifba.EbExample
{
    /// <summary>
    /// The panel keeps no mode of its own; the static currSoundPlayMode and currSpeakerMode on
    /// EbExampleSoundPlayer are the source of truth that the toggles mirror.
    /// </summary>
    public class EbExampleSoundSettingsPanel : MonoBehaviour, IAlcWindow, IViewNode
    {
        public RectTransform rectTr;

        public Toggle playAllToggle;
        public Toggle playOneToggle;
        public GameObject pModeHeader;
        public Toggle pModeToggleBoth;
        public Toggle pModeToggleTeacher;
        public Toggle pModeToggleStudent;
        public List<GameObject> pModeObjectList;

        public Action<EbSpeakerMode> onSpeakerModeChange;
        public Action<EbSoundPlayMode> onSoundModeChange;

        /// <summary>
        /// Both positions are assigned only in SetHideShowPos, which Show calls; Hide returns early
        /// until Show has opened the panel, so it never tweens to an unset value.
        /// </summary>
        private float showPosY;
        private float hidePosY;

        private bool _isOpen;
        public bool IsOpen => _isOpen;

        /// <summary>
        /// Maps each speaker mode to its toggle and is used in both directions: mode to toggle when
        /// syncing, toggle to mode when one is clicked; it stays null until InitPanel runs.
        /// </summary>
        private Dictionary<EbSpeakerMode, Toggle> pModeToggleMap;

        /// <summary>
        /// Each listener turns a toggle-off event back on when that toggle's mode is still the
        /// active one, so the user cannot leave a group with nothing selected; turning a toggle on
        /// routes to the selection handler instead.
        /// </summary>
        private void Awake()
        {

            pModeToggleBoth.onValueChanged.AddListener(x => {
                if(x){
                    OnPModeToggleSelect(pModeToggleBoth);
                }else if(!x && EbExampleSoundPlayer.currSpeakerMode == EbSpeakerMode.teacher_children){
                    pModeToggleBoth.isOn =  true;
                }
            });
            pModeToggleTeacher.onValueChanged.AddListener(x => {
                if(x){
                    OnPModeToggleSelect(pModeToggleTeacher);
                }else if(!x && EbExampleSoundPlayer.currSpeakerMode == EbSpeakerMode.teacher){
                    pModeToggleTeacher.isOn  =  true;
                }
            });
            pModeToggleStudent.onValueChanged.AddListener(x => {
                if(x){
                    OnPModeToggleSelect(pModeToggleStudent);
                }else if(!x && EbExampleSoundPlayer.currSpeakerMode == EbSpeakerMode.children){
                    pModeToggleStudent.isOn =  true;
                }
            });

            playOneToggle.onValueChanged.AddListener(x =>{
                if(x){
                    OnSoundModeChanged(EbSoundPlayMode.PlayOne);
                }else if(!x &&  EbExampleSoundPlayer.currSoundPlayMode == EbSoundPlayMode.PlayOne){
                    playOneToggle.isOn =  true;
                }
            });
            playAllToggle.onValueChanged.AddListener(x =>{
                if(x){
                    OnSoundModeChanged(EbSoundPlayMode.PlayAll);
                }else if(!x &&  EbExampleSoundPlayer.currSoundPlayMode == EbSoundPlayMode.PlayAll){
                    playAllToggle.isOn =  true;
                }
            });
        }
        /// <summary>
        /// The static mode is written before the other toggle is switched off; that switch-off
        /// fires its listener, which then sees a different active mode and does not force the
        /// toggle back on.
        /// </summary>
        void OnSoundModeChanged(EbSoundPlayMode _mod){
         
           if(EbExampleSoundPlayer.currSoundPlayMode != _mod){
                Lms.Elifba.EbSound.EbExampleSoundPlayer.currSoundPlayMode = _mod;
                
                if(_mod == EbSoundPlayMode.PlayAll){
                   playOneToggle.isOn = false;
                }else{
                    playAllToggle.isOn = false;
                }
                onSoundModeChange?.Invoke(_mod);
                Debug.Log("play mod degisiyor " +_mod);
            }
        }

        /// <summary>
        /// Finds the mode for the clicked toggle by searching the map; the active mode is updated
        /// before the other toggles are cleared, so their listeners do not revert those clears.
        /// </summary>
        private void OnPModeToggleSelect(Toggle target)
        {
            var selectedData = pModeToggleMap.SingleOrDefault(z => z.Value == target);
            var mode = selectedData.Key;

            // The change event fires only for a real change, but the loop below still clears the
            // other toggles every time.
            if(mode!= EbExampleSoundPlayer.currSpeakerMode){
                EbExampleSoundPlayer.currSpeakerMode = mode;
                Debug.Log("mod degisiyor "+mode);
                onSpeakerModeChange?.Invoke(mode);
            }
            foreach (var itm in pModeToggleMap)
            {
                var it = itm.Value;

                if (it != target)
                {
                    it.isOn = false;
                }
            }
        }

        /// <summary>
        /// showPosY is where the panel sits when visible and hidePosY is where it sits off-screen,
        /// both as anchored Y values.
        /// </summary>
        void SetHideShowPos(){
            showPosY = -65f;
            hidePosY = 600f;
        }

        /// <summary>
        /// Marks the panel closed at once and deactivates the GameObject only when the slide-out
        /// tween completes.
        /// </summary>
        public void Hide(bool useTween = true)
        {
            if(!IsOpen){
                return;
            }
            _isOpen = false;

          rectTr.DOAnchorPosY(hidePosY, 1f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });

        }

        public void Show(bool useTween = true)
        {
            if(IsOpen){
                return;
            }
            _isOpen = true;
            gameObject.SetActive(true);
            SetHideShowPos();
            // Kills any running tween on the rect, including a pending hide, so that the hide's
            // completion callback cannot deactivate the panel after it has been reopened.
            rectTr.DOKill();
            // Starts from hidePosY rather than the current position, so the panel always slides in
            // from off-screen over one second.
            rectTr.DOAnchorPosY(hidePosY, showPosY, 1f)
                .SetEase(Ease.OutBack);
        }

        /// <summary>
        /// Must run before the panel is used; the toggle assignments below fire the listeners,
        /// which run the same selection logic a click would.
        /// </summary>
        public void InitPanel(EbExamplePageView ebExamplePageView)
        {

            pModeObjectList = new List<GameObject>() {pModeHeader, pModeToggleBoth.gameObject,
            pModeToggleTeacher.gameObject, pModeToggleStudent.gameObject};
            
            pModeToggleMap = new Dictionary<EbSpeakerMode, Toggle>
            {
                [EbSpeakerMode.children] = pModeToggleStudent,
                [EbSpeakerMode.teacher] = pModeToggleTeacher,
                [EbSpeakerMode.teacher_children] = pModeToggleBoth
            };

            var currectPanelHeight =  0f;

            // Syncs the play-mode pair with the shared static mode; setting the active toggle on
            // triggers OnSoundModeChanged, which does nothing because the mode already matches.
            if(EbExampleSoundPlayer.currSoundPlayMode == EbSoundPlayMode.PlayAll)
            {
                playAllToggle.isOn =  true;
                playOneToggle.isOn  =  false;
            }
            else
            {
                playAllToggle.isOn =  false;
                playOneToggle.isOn  =  true;
            }

            // The speaker-mode controls appear only when the page's sound modes include children;
            // otherwise they are hidden and the panel is shorter.
            if (ebExamplePageView.model.vars.soundModeList.Contains(EbSpeakerMode.children))
            {
                pModeObjectList.ForEach(x=>{
                    x.SetActive(true);
                });

                // If the shared mode is not one of the three keys in the map, this lookup throws.
                var selectedToggle = pModeToggleMap[EbExampleSoundPlayer.currSpeakerMode];

                foreach (var itm in pModeToggleMap)
                {
                    if (itm.Value == selectedToggle)
                    {
                        itm.Value.isOn = true;
                    }
                    else
                    {
                        itm.Value.isOn = false;
                    }
                }
               currectPanelHeight =  508f;
            }
            else
            {
                pModeObjectList.ForEach(x=>{
                  x.SetActive(false);
                });
                // Turning the teacher toggle on goes through OnPModeToggleSelect, which may set
                // the shared mode to teacher and raise onSpeakerModeChange; that handler then
                // clears the other two toggles.
                pModeToggleBoth.isOn = false;
                pModeToggleStudent.isOn = false;
                pModeToggleTeacher.isOn = true;
                currectPanelHeight =   290f;
            }

            // Only the height changes: 508 with the speaker section shown and 290 without it,
            // while the width keeps the rect's current size.
            var sizeDelta = rectTr.rect.size;
            sizeDelta.y = currectPanelHeight;
            rectTr.sizeDelta = sizeDelta;
        }
    }
}
