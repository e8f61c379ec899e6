/*
 * Mediates the settings window view, created from the "Panels/SettingsCanvas" resource. The view
 * is created and registered with the scene component manager on its first show.
 * ShowAndActivateSubPanel stores a deferred action and runs it once on the view's
 * OnShowAnimComplete event, so the requested sub panel opens just after the window starts showing.
 * Static helpers reach the view through the facade's mediator.
 */
using System;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.CommonComps.AskParent;
using Assets.Scripts.Common.FenbetoMvc;
using Assets.Scripts.Cyvirio.CyvirioPurchase;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.SettingsWindow;
using UnityEngine;

namespace Assets.Scripts.Mdl.SettingsWindow
{
    public class RallarexSettingsWindowMed: PrefabMediator<RallarexSettingsWindow>, Assets.Scripts.Common.FenbetoMvc.Core.IMediator, Assets.Scripts.Common.FenbetoMvc.Core.IWindowMediator
    {
        public const string NAME = "SettingsWindow";
	
        /// <summary>
        /// Static, so it is shared across instances: ShowWindow clears it and
        /// ShowAndActivateSubPanel sets it to the requested name.
        /// </summary>
        public static string focusPanelName;
        public RallarexSettingsWindowMed() : base(NAME, Assets.Scripts.Common.FenbetoMvc.Core.ViewSetMethod.FromResFolder)
        {

        }


        public void HideWindow()
        {
            view.Hide();
        }

        public void ShowWindow()
        {
            focusPanelName = null; 
            // The view is created and registered only when none exists yet;
            // RallarexSettingsWindow.OnDestroy unregisters it.
            if (!view)
            {
                FindAndCreateView(); 
                SceneMediator.ins.sceneCompManager.RegisterView(view);
            }
            view.Show();
        }

        public void ShowAndActivateSubPanel(string subPanelName, bool animateSubPanel = false)
        {
            if (!view)
            {
                FindAndCreateView(); 
                SceneMediator.ins.sceneCompManager.RegisterView(view);
            }

            focusPanelName = subPanelName;
            
            // A second call before the event fires replaces the pending action, so only the latest
            // panel opens.
            onViewReadyAct = () =>
            {
                if (view)
                {
                    view.OpenSubPanel(view.dm.GetSubPanelVm(subPanelName), animateSubPanel);
                }
            };
            view.OnShowAnimComplete += View_OnShowAnimComplete;
            
            view.Show();
        }


        /// <summary>
        /// Buy flow: on PC builds outside the editor it triggers ZentezaPurchaseTriggerButton, and
        /// otherwise it opens the buy_product sub panel. Both paths wait for a CorrectClick when
        /// AskParentWindow needs to open.
        /// </summary>
        public static void BuyBtnClick()
        {
            var onClickAction = new Action(() =>
            {
                if (RallarexConfig.isPc && !Application.isEditor)
                {
                    //open platformu acmak icin bu kod 
                    ZentezaPurchaseTriggerButton.BuyBtnClickAction();
                }
                else
                {
                   OpenSubPanel("buy_product"); 
                }
            });

            if (AskParentWindow.NeedOpen())
            {
                AskParentWindow.Open((x) =>
                {
                    if (x == AskParentWindow.APWAction.CorrectClick)
                    {
                        onClickAction.Invoke();
                    }
                });
            }
            else
            {
                onClickAction.Invoke();
            }
        }


        public static void OpenSubPanel(string panelName)
        {
            // Goes through the mediator registered in the facade and assumes its view already
            // exists.
            global::App.EvneMex.Facade.ins.GetMediator<RallarexSettingsWindowMed>().view.OpenSubPanel(panelName);
        }



        /// <summary>
        /// Unsubscribes before running, so each pending action runs only once and is then cleared.
        /// </summary>
        private void View_OnShowAnimComplete()
        {
            view.OnShowAnimComplete -= View_OnShowAnimComplete;
            onViewReadyAct?.Invoke();
            onViewReadyAct = null; 
        }
        
        private Action onViewReadyAct;

        public void ShowAndActivateMimetoDownloadPanel()
        {
            ShowAndActivateSubPanel(SettingPanelNames.VIDEO_DOWNLOAD);
        }

        public void ShowAndActivateLisancePanel()
        {
            ShowAndActivateSubPanel("UzLicanseInitial");
        }
        
        public void ShowAndActivate_IAP_Panel()
        {
            ShowAndActivateSubPanel(SettingPanelNames.BUY_PRODUCT);
        }


        public override bool LazyLoad => true;

        public override bool IsSingle => true;

        public override string GetPrefabPath()
        {
            return "Panels/SettingsCanvas";
        }
    }
}
