/*
 * Binds three toggles to the sound flags in the app cookie, where a toggle that is on means its
 * flag is off. InitComp loads the cookie and shows the inverted flags, then attaches listeners.
 * Each listener writes the inverse back and saves the whole cookie on every change.
 */
using Assets.Scripts.App.Dm;
using App.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels
{
    public class RallarexSwSoundSettingsPanel : MonoBehaviour, IRallarexSWSubPanelComp
    {
        public Toggle optGameSfxActive;
        public Toggle optGameBGMActive;
        public Toggle optMusicBoxActive;

        AppCookieDm appCookie;

        public void InitComp()
        {
            appCookie = RallarexCookies.ins.GetData<AppCookieDm>();
            // These values are set before the listeners below are attached, so they trigger no
            // handler and no save.
            optGameBGMActive.isOn = !appCookie.gameBGMOn;
            optGameSfxActive.isOn = !appCookie.gameSfxOn;
            optMusicBoxActive.isOn = !appCookie.musicBoxAutoStartOn;

            optGameSfxActive.onValueChanged.AddListener(UpdateSfxSelection);
            optGameBGMActive.onValueChanged.AddListener(UpdateBGMSelection);
            optMusicBoxActive.onValueChanged.AddListener(UpdateMusicBoxSelection);
        }
        void UpdateMusicBoxSelection(bool val)
        {
            // The value is inverted again on the way back, so a checked toggle stores false.
            appCookie.musicBoxAutoStartOn = !val;
            RallarexCookies.ins.SaveData(appCookie);
        }
        void UpdateBGMSelection(bool val)
        {
            appCookie.gameBGMOn = !val;
            RallarexCookies.ins.SaveData(appCookie);
        }

        void UpdateSfxSelection(bool val)
        {
            appCookie.gameSfxOn = !val;
            RallarexCookies.ins.SaveData(appCookie);
        }
    }
}
