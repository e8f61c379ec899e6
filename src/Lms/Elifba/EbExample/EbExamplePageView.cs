/*
 * Shows a grid of example items: selecting one highlights it in the grid and the postit panel and
 * plays its sound. When an item's sound finishes, its chunk is recorded, and in PlayAll mode the
 * next item is selected after a delay, so playback chains through the items. The last active item
 * completes the activity instead. All wiring waits until the grid view's Start has run. The static
 * currentExIndex holds the selected item. The pending delayed advance is kept in triggerNextCor,
 * and every selection and every pause cancels it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lms.Elifba.EbParts;
using Lms.Elifba.EbSound;
using UniRx;
using UnityEngine;

namespace Lms.Elifba.EbExample
{
    /// <summary>
    /// Example grid page; in PlayAll mode, items play one after another.
    /// </summary>
    public class EbExamplePageView : EbBaseDmPageView<EbExamplePageModel> ,IEbNavUIListenerView
    {
        public EbExampleGridView gridView;
        public EbPostitManagerView postitView;

        /// <summary>
        /// Static, so it is shared by every instance of this view; InitPageView resets it to 0, and
        /// OnPageReady reads it to decide on auto-play.
        /// </summary>
        public static int currentExIndex = 0;
        public EbExampleSoundPlayer soundPlayer;

        public EbExampleNavSection navSection;

        /// <summary>
        /// The pending delayed advance started in PlayAll mode, or null when none is waiting.
        /// </summary>
        Coroutine triggerNextCor;

        /// <summary>
        /// True only inside UpdateSelectedItemWithoutSoundTrigger, so a selection made there
        /// updates the visuals without starting a sound.
        /// </summary>
        bool soundLockFlag;
        public override void InitPageView(EbPageBaseModel model)
        {
            base.InitPageView(model);
            currentExIndex = 0;         
            // UniRx emits when the grid's own Start runs, so the grid is set up before this page
            // passes it the model and callbacks.
            gridView.StartAsObservable()
              .Subscribe(x => {

                gridView.InitView(this.model);
                // Grid clicks and postit navigation clicks both go through UpdateSelectedItem, so
                // both cancel a pending advance and play the chosen item.
                gridView.onClick = UpdateSelectedItem;

                if (this.model.postitModel != null)
                {
                    if (postitView != null)
                    {
                        postitView.InitView(this.model, this.model.postitModel);
                        postitView.onNavClick = UpdateSelectedItem;
                    }
                }
                else if (postitView != null)
                {
                    // With no postit model, an assigned postit panel is hidden.
                    postitView.gameObject.SetActive(false);
                }

                soundPlayer.InitModel(this.model);

                // Sound completion is what drives the PlayAll chain and activity completion.
                soundPlayer.soundCompleteEvent.AddListener(OnItemSoundCompleted);

                soundPlayer.player.onPlayBegin.AddListener(OnSoundPlayBegin);

                UpdateLayouts();         
            });
        }

        private void OnSoundPlayBegin(string arg0)
        {
            EbNavUI.instance.OnPlayBegin();
        }

        private void OnItemSoundCompleted(int index)
        {
            // A sound that ends while the page is hidden, disabled or moving is ignored entirely:
            // no chunk is recorded and nothing advances.
            if (!isActivePage || !isActiveAndEnabled)
            {
                return;
            }
            if (pageMoveTweenActive)
            {
                return;
            }
            // Every item records its chunk; the last active item finishes the activity, earlier
            // items move on or stop.
            model.regEntity.OnChunkCompleted(index);
            // Example: with activeButtonCount 5, item 3 finishing gives 4 < 5, so item 4 is next;
            // item 4 finishing gives 5 < 5, which is false, so the activity completes whatever the
            // play mode.
            if (currentExIndex + 1 < model.exampleModel.activeButtonCount)
            {
                if (EbExampleSoundPlayer.currSoundPlayMode == EbSoundPlayMode.PlayAll)
                {
                    triggerNextCor = StartCoroutine(TriggerUpdateNext());
                }
                else
                {
                    EbNavUI.instance.OnPlayEnd();
                }
            }
            else
            {               
                ActivityCompletedAction();
                EbNavUI.instance.OnPlayEnd();
            }
        }

        IEnumerator TriggerUpdateNext()
        {
            // The pause between items comes from the model's vars.
            yield return new WaitForSeconds(model.vars.soundDelay);
            var updateIndex = currentExIndex + 1;

            // Cleared before selecting, because UpdateSelectedItem stops any non-null
            // triggerNextCor and would otherwise stop this running coroutine.
            triggerNextCor = null;
            UpdateSelectedItem(updateIndex);
        }
        void UpdateLayouts()
        {
            // In a shared view the grid sits to the right of the postit panel. Example:
            // panelWidthRatio 0.3 gives postit anchors x 0–0.3 and grid anchors x 0.3–1. With a
            // postit model but no positive ratio or no postit view, the grid keeps its own
            // anchorMin.x; with no postit model it starts at 0.
            if (model.sharedView)
            {
                float panelStartX = 0;
               
                var gridTranform = gridView.transform as RectTransform;
                if(model.postitModel != null)
                {
                    panelStartX = gridTranform.anchorMin.x;
                }
                if (model.postitModel != null)
                {
                    if (postitView != null)
                    {
                        if (model.postitModel.panelWidthRatio > 0)
                        {
                            var postitPanel = postitView.transform as RectTransform;
                            postitPanel.anchorMin = new Vector2(0, 0);
                            postitPanel.anchorMax = new Vector2(model.postitModel.panelWidthRatio, 1);
                            panelStartX = model.postitModel.panelWidthRatio;
                        }
                    }
                }
             
                gridTranform.anchorMin = new Vector2(panelStartX, 0);
                gridTranform.anchorMax = new Vector2(1, 1);  
            }
            // Runs after any shared-view adjustment, so the stored anchors are the computed
            // layout.
            gridView.SaveInitialAnchors();
        }





        void UpdatePanelLayout()
        {
         
        }

        
        /// <summary>
        /// The flag is set only for this one call and reset right after it returns.
        /// </summary>
        public void UpdateSelectedItemWithoutSoundTrigger(int index)
        {
            soundLockFlag = true;
            UpdateSelectedItem(index);
            soundLockFlag = false;
        }

        void UpdateSelectedItem(int index)
        {
            // A manual choice cancels a pending advance, so the timer can't jump past it.
            if (triggerNextCor != null)
            {
                StopCoroutine(triggerNextCor);
                triggerNextCor = null;
            }
            // A disabled item changes nothing: no selection, no sound, and currentExIndex stays.
            // The index must lie within buttonVmList.
            if (model.exampleModel.buttonVmList[index].enable)
            {
                gridView.SelectButtonItem(index);
                if (postitView)
                {
                    postitView.UpdatePostit(index);
                }
                currentExIndex = index;
                if (!soundLockFlag)
                {
                    soundPlayer.Play(index);
                }
            }
        }

        public override void DidHideTranSitionEnd()
        {
            base.DidHideTranSitionEnd();
            if (gridView)
            {
                gridView.DidHideTranSitionEnd();
            }
            // Hiding the page stops the sound and any pending advance.
            UIPauseAction();
        }

        public override void DidShowTranSitionEnd()
        {          
            base.DidShowTranSitionEnd();
            if (gridView)
            {
                gridView.DidShowTranSitionEnd();
            }
        }

        protected override void OnPageReady()
        {
            // Auto-play on page ready happens only when the selection is still at item 0 or 1.
            if (currentExIndex <= 1)
            {
                UIPlayAction();
            }
        }

        public override void RegisterHeaderSection(EbHeaderPageSection headerSection)
        {
            base.RegisterHeaderSection(headerSection);
            navSection = headerSection.GetComponent<EbExampleNavSection>();
            navSection.InitSectionState(this.model);
            navSection.letterSwitchBtn.onValueChanged.AddListener(gridView.ToggleExShowHide);
            navSection.gridToggleBtn.onValueChanged.AddListener(OnGridSizeToggled);

            navSection.soundSettingsButton.onClick.AddListener(OnSoundSettingsBtnClick);

            // The panel's callbacks are assigned, not added, so the most recently registered page
            // receives them.
            var settingsPanel = GetSoundSettingsPanel();
            settingsPanel.onSoundModeChange = OnSoundModeChange;
            settingsPanel.onSpeakerModeChange = OnSpeakerModeChange;
        }

        EbExampleSoundSettingsPanel GetSoundSettingsPanel()
        {
           // The popup is found by name under the holder canvas on every call.
           return ElifbaPageManagerScene.instance.holderCanvas.transform.Find("soundSettingsPopup")
                .GetComponent<EbExampleSoundSettingsPanel>();
        }
        void OnSoundSettingsBtnClick()
        {
            var panel = GetSoundSettingsPanel();
            panel.Show();
            panel.InitPanel(this);
            // Opening settings pauses playback and clears the grid selection.
            UIPauseAction();
            gridView.RemoveSelection();
        }



        void OnGridSizeToggled(bool arg)
        {
            Debug.Log("OnGridSizeToggled" + arg);
            // Off hides the postit and gives the grid the full layout; on shows the postit beside
            // a partial grid.
            if (!arg)
            {
                if (postitView != null)
                {
                    postitView.Hide();
                }
                gridView.FullLayoutAction();
            }
            else
            {
                if (postitView != null)
                {
                    postitView.Show();
                }
                gridView.PartialLayoutAction();
            }
        }


        void OnSpeakerModeChange(EbSpeakerMode mode)
        {
            Debug.Log("mode degisti  : " + mode);
            // A speaker mode change rebuilds the sound player's playlist; a sound mode change is
            // only logged.
            soundPlayer.UpdatePlayList();
        }

        void OnSoundModeChange(EbSoundPlayMode mode)
        {
            Debug.Log("mode degisti  : " + mode);
        }

        void NextItemAction()
        {
            // Stops at the last active item; PrevItemAction below stops at item 0.
            int nextIndex = currentExIndex + 1;
            if(model.exampleModel.activeButtonCount <= nextIndex)
            {
                return;
            }
            UpdateSelectedItem(nextIndex);
        }
        void PrevItemAction()
        {
            int nextIndex = currentExIndex - 1;
            if (nextIndex < 0)
            {
                return;
            }
            UpdateSelectedItem(nextIndex);
        }

        public void UIPlayAction()
        {
            // Replays the current item and tells the nav UI that playing began.
            UpdateSelectedItem(currentExIndex);
            EbNavUI.instance.OnPlayBegin();
        }

        public void UIPauseAction()
        {
            // Cancels the pending advance before stopping the sound, so the chain does not resume
            // after a pause.
            if (triggerNextCor != null)
            {
                StopCoroutine(triggerNextCor);
                triggerNextCor = null;
            }
            soundPlayer.player.Stop();           
            EbNavUI.instance.OnPlayEnd();
        }
    }
}
