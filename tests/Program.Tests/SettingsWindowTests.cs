using System.Linq;
using App.Dm;
using Assets.Scripts.App.Dm;
using Assets.Scripts.Mdl.SettingsWindow;
using Assets.Scripts.Mdl.SettingsWindow.subPanels;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.userPanel;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Common.CommonComps.AskParent;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsWindowTests
{
    public SettingsWindowTests() => TestApp.AsPlayer();

    [Fact]
    public void TheWindowBuildsItsMenuOpensPanelsAndSavesTheSoundSettings()
    {
        SettingsHost.StartApp();

        SettingsHost.Med.ShowWindow();
        EngineHost.RunFrames(60);
        var window = SettingsHost.Med.GetView();
        Assert.True(window.IsOpen);
        var labels = window.viewList.Select(x => x.label.text).ToList();
        Assert.Contains("OVOZ", labels);
        Assert.Contains("TIL", labels);

        // A menu item opens its panel, which initialises its components once.
        var soundItem = window.viewList.First(x => x.label.text == "OVOZ");
        SettingsHost.Click(soundItem.GetComponent<Button>());
        Assert.Equal("sound_settings", window.subPanelManager.currPanel.name);
        var sound = SettingsHost.Panel<RallarexSwSoundSettingsPanel>("sound_settings");
        var cookie = AlcCookies.ins.GetData<AppCookieDm>();
        Assert.Equal(!cookie.gameSfxOn, sound.optGameSfxActive.isOn);

        // The toggles are inverted: ticking "off" turns the effects off and saves the app cookie.
        var sfxWas = cookie.gameSfxOn;
        sound.optGameSfxActive.isOn = !sound.optGameSfxActive.isOn;
        Assert.Equal(!sfxWas, AlcCookies.ins.GetData<AppCookieDm>().gameSfxOn);

        // The about panel shows its data and the app's own values.
        window.OpenSubPanel("about");
        EngineHost.RunFrames(2);
        var about = SettingsHost.Panel<RallarexSwfAboutPanelView>("about");
        var texts = about.holderRect.GetComponentsInChildren<Text>().Select(x => x.text).ToList();
        Assert.Contains("Dastur haqida", texts);
        Assert.Contains(Application.version, texts);

        // The user panel shows the user's name and character and saves a new character.
        var user = SettingsHost.Panel<RallarexSwUPVListItem>("user_settings");
        user.InitView(AlcCookies.ins);
        Assert.Equal(AlcCookies.ins.GetData<UserCookieDm>().userName, user.label.text);
        user.SetIcon(UserCharacter.girl);
        Assert.Equal(user.girlIcon, user.iconImg.sprite);
        Assert.Equal(UserCharacter.girl, AlcCookies.ins.GetData<UserCookieDm>().selectedCharacter);

        // Back from a child panel goes to its parent, back at the top closes the panel, then the window.
        window.OpenSubPanel("video_settings");
        EngineHost.RunFrames(2);
        Assert.Equal("video_settings", window.subPanelManager.currPanel.name);
        window.Hide();
        Assert.Equal("content_settings", window.subPanelManager.currPanel.name);
        window.Hide();
        Assert.Null(window.subPanelManager.currPanel);
        window.Hide();
        EngineHost.RunFrames(90);
        Assert.False(window.gameObject.activeSelf);
    }

    [Fact]
    public void TheMenuOfTheUnpaidAppOffersTheLicenceAndTheBuyEntryAndTheLanguagesItSupports()
    {
        SettingsHost.StartApp();
        try
        {
            var dm = RallarexSettingsWindowDm.CreateInstance();
            Assert.NotNull(dm.GetSubPanelVm("UzLicanseInitial"));
            Assert.NotNull(dm.GetSubPanelVm("buy_product"));
            Assert.NotNull(dm.GetSubPanelVm("lang_selection"));

            // One language has no language entry.
            LangDm.multiLangSupported = false;
            dm = RallarexSettingsWindowDm.CreateInstance();
            Assert.Null(dm.GetSubPanelVm("lang_selection"));
        }
        finally
        {
            LangDm.multiLangSupported = true;
        }
    }

    [Fact]
    public void TheParentGateGuardsThePurchaseAndDownloadPanels()
    {
        SettingsHost.StartApp();
        SettingsHost.Med.ShowWindow();
        EngineHost.RunFrames(60);
        var window = SettingsHost.Med.GetView();

        Assert.True(AskParentWindow.NeedOpen());
        SettingsHost.Click(Item(window, "buy_product").GetComponent<Button>());
        Assert.Null(window.subPanelManager.currPanel);
        Assert.NotNull(Object.FindObjectOfType<AskParentWindow>());

        SettingsHost.Click(Item(window, "sound_settings").GetComponent<Button>());
        Assert.Equal("sound_settings", window.subPanelManager.currPanel.name);
    }

    static RallarexSWPanelListItem Item(RallarexSettingsWindow window, string name) =>
        window.viewList.Select(x => x.GetComponent<RallarexSWPanelListItem>()).First(x => x != null && x.model.name == name);
}
