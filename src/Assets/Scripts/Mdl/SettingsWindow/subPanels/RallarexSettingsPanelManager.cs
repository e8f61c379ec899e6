/*
 * Collects the sub-panel views under its own object, binds each one to a vm by GameObject name,
 * and tracks the single current panel. OpenPanel either runs a registered custom action for vms
 * with an action, or hides the current panel and shows the one named by the vm. BackAction returns
 * to the parent vm's panel, or closes when there is none. The window calls InitView from Awake
 * after its dm exists, and uses TryBackAction as the back step in Hide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.CommonComps.AskParent;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Assets.Scripts.Mdl.Lms.Services;
using App.EvneMex;
using UnityEngine;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels
{
    public class RallarexSettingsPanelManager : MonoBehaviour
    {
        public RallarexSettingsWindow target;
        RallarexSettingsSubPanelView[] panels;
        public RallarexSettingsSubPanelView currPanel;

        private Dictionary<string, Action> customPanelActions; 
        public void InitView(RallarexSettingsWindow rallarexSettingsWindow)
        {
            target = rallarexSettingsWindow;
            // includeInactive is true so panels that start inactive are found; every one is then
            // deactivated.
            panels = gameObject.transform.GetComponentsInChildren<RallarexSettingsSubPanelView>(true);
            foreach (var panel in panels)
            {
                // vm stays null for a view whose name matches no vm in the top two levels.
                panel.vm = target.dm.GetSubPanelVm(panel.name);
                panel.gameObject.SetActive(false);
            }
            
            
            customPanelActions = new Dictionary<string, Action>();
            
            // Only restore_purchase is registered; other action strings match nothing.
            customPanelActions[RallarexSettingsWindowDm.RESTORE_PURCHASE] = () =>
            {
                PaymentDm.instance.GetListenerOfType<StorePaymentListener>().RestorePurchases();
            };
        }

        void Start()
        {
        }
        
        /// <summary>
        /// Returns true only when a panel was open, after stepping back from it.
        /// </summary>
        public bool TryBackAction()
        {
            var result = false; 
            if (currPanel == null)
            {
                result = false; 
            }
            else
            {
                result = true;
            }


            if (result)
            {
                BackAction();
            }

            return result; 
        }
        
        /// <summary>
        /// Finds the panel whose vm is the same object as the old vm's parent and shows it with
        /// animation. From a top-level panel it only hides, leaving currPanel null. The header is
        /// updated by the caller.
        /// </summary>
        public void BackAction()
        {
            if (!currPanel)
            {
                Debug.LogError("current panel null");
            }

            var old = currPanel;

            currPanel = null;

            var parent = old.vm.parentVm;



            if (parent != null)
            {
                // SingleOrDefault throws if two views are bound to the same parent vm.
                currPanel = panels.SingleOrDefault(x => x.vm == parent);
                old.HideAction();
                currPanel.ShowAction(true);
            }
            else
            {
                old.HideAction();
            }
        }


        public void OpenPanel(string panelName, bool animate = true)
        {
            var panelVm = target.dm.GetSubPanelVm(panelName);
            OpenPanel(panelVm, animate);
        }

        /// <summary>
        /// This list is narrower than the one in RallarexSWPanelListItem.
        /// </summary>
        public bool ShouldOpenAskParentWindow(string panelName)
        {
            var need = AskParentWindow.NeedOpen(); 
            if (  !need)
            {
                return false;
            }
            

            if (new[]
                    {"video_download_panel", "buy_product", "licanse_settings", "patch_download_panel"}
                    .Contains(panelName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// bottomLabel is set before OpenPanel, so the vm passed to the header already carries the
        /// title. The opened panel must have a VideoDownloadPanel component.
        /// </summary>
        public VideoDownloadPanel OpenVideoDownloadPanel(LmsDataService ds, SceneGroupDm mdl)
        {
            Debug.Log("down aciliaca k  +" + ds.currLmsName);

            var panelName = SettingPanelNames.VIDEO_DOWNLOAD;

            var panelVm = target.dm.GetSubPanelVm(panelName);
            
            panelVm.bottomLabel = mdl.title; 
            OpenPanel(panelVm,true);
            var videoDownloadPanel = currPanel.GetComponent<VideoDownloadPanel>();
            videoDownloadPanel.ShowView(ds);
            return videoDownloadPanel;
        }

        public void OpenPanel(RallarexSettingsSubPanelVm panelItemVm, bool animate = true)
        {
            
            // Action vms never change currPanel, and an unknown action does nothing.
            if (!string.IsNullOrEmpty(panelItemVm.action))
            {
                if (customPanelActions.ContainsKey(panelItemVm.action))
                {
                    customPanelActions[panelItemVm.action].Invoke();
                }

                return;
            }
            

            var panelName = panelItemVm.name;
            // transform.Find matches direct children by name only.
            var okPanel = transform.Find(panelName);
            if (okPanel == null)
            {
                Debug.LogError(panelName + " adında sub panel bulunamadı");
            }

            var activatedPanel = okPanel.GetComponent<RallarexSettingsSubPanelView>();

            // Reopening the current panel changes nothing: the header does not update and there is
            // no new animation.
            if (activatedPanel!=currPanel)
            {
                target.headerView.SetSubPanelState(panelItemVm);
                // Only an active current panel is faded out.
                if (currPanel && currPanel.gameObject.activeSelf)
                {
                    currPanel.HideAction();
                }
                currPanel = activatedPanel;
                currPanel.ShowAction(animate);
            }
        }

       

        private void OnDestroy()
        {
            panels = null; 
            currPanel = null; 
            target = null;
        }
    }
}
