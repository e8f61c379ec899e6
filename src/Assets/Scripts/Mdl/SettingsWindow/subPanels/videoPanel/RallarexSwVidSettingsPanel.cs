/*
 * Binds the video mode toggles (online or offline) and four quality toggles to the app cookie. The
 * quality toggles are taken out of their ToggleGroup and kept exclusive by their own listeners.
 * Those listeners turn off the previous choice and save the new quality. If all quality toggles
 * end up off, High is turned back on. The mode toggles write a single offline flag and save it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Dm;
using Assets.Scripts.Mdl.Media.Video;
using VideoDm = Assets.Scripts.Mdl.Media.Video.VideoDm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.videoPanel
{
    public class RallarexSwVidSettingsPanel : MonoBehaviour, IRallarexSWSubPanelComp
    {
        public Toggle vidOptOnline, vidOptOffline;
        public Toggle vidQuaLow, vidQuaNormal, vidQuaHigh, vidQuaHd;
        AppCookieDm appCookie;
        VideoDm.VideoQuality quality;
        public ToggleGroup toggleGroup;
        Dictionary<VideoDm.VideoQuality, Toggle> toggleMap;
        Toggle selectedToggle;

        public void InitComp()
        {
            toggleMap = new Dictionary<VideoDm.VideoQuality, Toggle>
            {
                { VideoDm.VideoQuality.Low, vidQuaLow },
                { VideoDm.VideoQuality.Normal, vidQuaNormal },
                { VideoDm.VideoQuality.High, vidQuaHigh },
                { VideoDm.VideoQuality.HD, vidQuaHd },
            };

            appCookie = RallarexCookies.ins.GetData<AppCookieDm>();
            vidOptOffline.onValueChanged.AddListener(UpdateOfflineVidOptSelection);
            vidOptOnline.onValueChanged.AddListener(UpdateOnlineVidOptSelection);

            quality = appCookie.videoQuality;

            // The stored quality must be one of the four keys in the map, or this lookup throws.
            selectedToggle = toggleMap[quality];
            // Turned on before any quality listener exists, so no save happens here.
            selectedToggle.isOn = true;

            foreach (var kvp in toggleMap)
            {
                // A per-iteration copy for the local function to capture.
                var target = kvp;

                void onVal(bool val)
                {
                    if (val)
                    {
                        // Looks up the pair whose toggle is the one just turned on, which is the
                        // same pair as target.
                        var selectedKvp = toggleMap.SingleOrDefault(x => x.Value == target.Value);
                        // Turning off the previous toggle runs its handler with false; the new
                        // toggle is already on, so the fallback below does not fire.
                        if (selectedToggle != target.Value)
                            selectedToggle.isOn = false;
                        selectedToggle = selectedKvp.Value;
                        SetVidQualty(selectedKvp.Key);
                    }
                    else
                    {
                        // If no toggle is on, for example when the user unticks the selected one,
                        // High is forced on. That runs High's handler with true, which saves High
                        // as the quality.
                        if (toggleMap.Where(x => x.Value.isOn).Count() == 0)
                        {
                            toggleMap.Single(x => x.Key == VideoDm.VideoQuality.High).Value.isOn = true;
                        }
                    }
                }

                // Removed from the group so that the handlers above alone keep the four toggles
                // exclusive.
                target.Value.group = null;
                target.Value.onValueChanged.AddListener(onVal);
            }


            // These assignments run after the listeners are attached, so any toggle that changes
            // saves the same offline flag back.
            if (appCookie.offlineVideoModeOn)
            {
                vidOptOnline.isOn = false;
                vidOptOffline.isOn = true;
            }
            else
            {
                vidOptOffline.isOn = false;
                vidOptOnline.isOn = true;
            }



        }

        void SetVidQualty(VideoDm.VideoQuality val)
        {
            Debug.Log("qualty : " + val.ToString());
            // Saves only when the quality changes.
            if (appCookie.videoQuality != val)
            {
                appCookie.videoQuality = val;
                RallarexCookies.ins.SaveData(appCookie);
            }

        }

        void UpdateOnlineVidOptSelection(bool arg)
        {
            // Online and offline write the same flag, so online being on stores offline as false.
            appCookie.offlineVideoModeOn = !arg;

            RallarexCookies.ins.SaveData(appCookie);
        }

        void UpdateOfflineVidOptSelection(bool arg)
        {
            appCookie.offlineVideoModeOn = arg;
            RallarexCookies.ins.SaveData(appCookie);
            Debug.Log("offlineVideoModeOn " + arg);
        }

        public void OpenLmsListPanel()
        {
            // Opens the LMS list panel through the enclosing panel manager.
            var manager = transform.GetComponentInParent<RallarexSettingsPanelManager>();

            manager.OpenPanel("lms_list_panel", true);
        }
        private void Start()
        {

        }
    }
}
