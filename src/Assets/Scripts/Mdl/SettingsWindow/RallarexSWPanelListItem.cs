/*
 * Makes a settings menu row open its sub panel when the row's Button is clicked. For some panels
 * it first asks AskParentWindow, and opens the panel only after a CorrectClick result. The window
 * adds this component and calls SetModel during its Awake, before Start attaches the click
 * listener, so model and target are set by the first click.
 */
using System;
using System.Linq;
using Assets.Scripts.Common.CommonComps.AskParent;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.SettingsWindow
{
    public class RallarexSWPanelListItem : MonoBehaviour
    {
        public RallarexSettingsSubPanelVm model;
        public RallarexSettingsWindow target;
        public Action<RallarexSettingsSubPanelVm> onClick;
        public void SetModel(RallarexSettingsSubPanelVm model, RallarexSettingsWindow rallarexSettingsWindow)
        {
            this.model = model;
            target = rallarexSettingsWindow;
        }

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnClickHandler);
        }

        /// <summary>
        /// Returns true only when AskParentWindow.NeedOpen() is true and the name is one of the six
        /// listed. For example, "lang_selection" gives false even when NeedOpen is true.
        /// </summary>
        public bool ShouldOpenAskParentWindow(string panelName)
        {
            var need = AskParentWindow.NeedOpen();
            if (!need)
            {
                return false;
            }
            
            if (new[]
                    {
                        "video_download_panel",
                        "buy_product",
                        "licanse_settings",
                        "patch_download_panel",
                        "content_downloads",
                        "content_settings",
                    }
                    .Contains(panelName))
            {
                return true;
            }

            return false;
        }

        private void OnClickHandler()
        {
            if (ShouldOpenAskParentWindow(model.name))
            {
                // The panel opens inside the callback, so any result other than CorrectClick
                // leaves it closed.
                AskParentWindow.Open(x =>
                {
                    if (x == AskParentWindow.APWAction.CorrectClick)
                        target.OpenSubPanel(model);
                });
            }
            else
            {
                target.OpenSubPanel(model);
            }
        }

        /// <summary>
        /// Drops the references to the model, the window and the callback.
        /// </summary>
        private void OnDestroy()
        {
            model = null;
            onClick = null;
            target = null;
        }
    }
}
