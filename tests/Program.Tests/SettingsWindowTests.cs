/*
 * Exercises the settings window through the app's test hosts. Each test starts the app and opens
 * the window, either straight through the mediator or from the map's settings button. It then
 * drives menu items, sub-panels and the back chain, and checks what the panels show and what they
 * store in the cookies. OpenFromMap and OpenPanel hold the order of steps the window needs: wait
 * out the map's first second, open the window, let it show, then open a sub-panel by name and give
 * it two frames. The constructor puts the test app in player mode before each test.
 */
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
using App.EvneMex;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.videoPanel;
using UnityEngine.SceneManagement;
using Xunit;

public class SettingsWindowTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so AsPlayer runs before every
    /// StartApp below.
    /// </summary>
    public SettingsWindowTests() => TestApp.AsPlayer();

    [Fact]
    public void TheWindowBuildsItsMenuOpensPanelsAndSavesTheSoundSettings()
    {
        SettingsHost.StartApp();

        SettingsHost.Med.ShowWindow();
        // Sixty frames let the window finish opening before IsOpen and the menu views are read.
        EngineHost.RunFrames(60);
        var window = SettingsHost.Med.GetView();
        Assert.True(window.IsOpen);
        // The labels come from each menu view's text, so these checks depend on the strings of the
        // current language.
        var labels = window.viewList.Select(x => x.label.text).ToList();
        Assert.Contains("OVOZ", labels);
        Assert.Contains("TIL", labels);

        // A menu item opens its panel, which initialises its components once.
        var soundItem = window.viewList.First(x => x.label.text == "OVOZ");
        SettingsHost.Click(soundItem.GetComponent<Button>());
        // The sub-panel manager's current panel shows which panel the clicked item maps to.
        Assert.Equal("sound_settings", window.subPanelManager.currPanel.name);
        var sound = SettingsHost.Panel<RallarexSwSoundSettingsPanel>("sound_settings");
        var cookie = AlcCookies.ins.GetData<AppCookieDm>();
        // The tick box is on exactly when the stored effects flag is off.
        Assert.Equal(!cookie.gameSfxOn, sound.optGameSfxActive.isOn);

        // The toggles are inverted: ticking "off" turns the effects off and saves the app cookie.
        var sfxWas = cookie.gameSfxOn;
        // Setting isOn in code fires the toggle's change handler just as a tap would.
        sound.optGameSfxActive.isOn = !sound.optGameSfxActive.isOn;
        // The cookie is asked for again through GetData, so the check sees the value the cookie
        // store now hands out.
        Assert.Equal(!sfxWas, AlcCookies.ins.GetData<AppCookieDm>().gameSfxOn);

        // The about panel shows its data and the app's own values.
        window.OpenSubPanel("about");
        // Two frames let the new panel build its child texts before GetComponentsInChildren
        // collects them.
        EngineHost.RunFrames(2);
        var about = SettingsHost.Panel<RallarexSwfAboutPanelView>("about");
        var texts = about.holderRect.GetComponentsInChildren<Text>().Select(x => x.text).ToList();
        Assert.Contains("Dastur haqida", texts);
        // Comparing with Application.version keeps the check valid for whatever build runs the
        // test.
        Assert.Contains(Application.version, texts);

        // Back from a child panel goes to its parent, back at the top closes the panel, then the window.
        window.OpenSubPanel("video_settings");
        EngineHost.RunFrames(2);
        // video_settings is opened straight away, yet the back chain below passes through
        // content_settings as its parent.
        Assert.Equal("video_settings", window.subPanelManager.currPanel.name);
        window.Hide();
        Assert.Equal("content_settings", window.subPanelManager.currPanel.name);
        window.Hide();
        Assert.Null(window.subPanelManager.currPanel);
        window.Hide();
        // Ninety frames let the closing run to its end, after which the window object is inactive.
        EngineHost.RunFrames(90);
        Assert.False(window.gameObject.activeSelf);
    }

    // The settings window as the map's settings button opens it (the map takes no press in its first second).
    static RallarexSettingsWindow OpenFromMap()
    {
        // Waits at most 100 frames for the engine clock to pass one second. The result isn't
        // asserted, so a slow clock only means the open call comes later.
        EngineHost.RunUntil(() => Time.time > 1, 100);
        ((LmsMapMenu)SceneMediator.ins.currMainNode).OpenSettingsPanel();
        EngineHost.RunFrames(60);
        return SettingsHost.Med.GetView();
    }

    /// <summary>
    /// Opens the window from the map, then the named sub-panel, and returns the window once that
    /// panel has had two frames to build.
    /// </summary>
    static RallarexSettingsWindow OpenPanel(string name)
    {
        var window = OpenFromMap();
        window.OpenSubPanel(name);
        EngineHost.RunFrames(2);
        return window;
    }

    [Fact]
    public void TheLanguagePanelRestartsTheAppInTheChosenLanguageAndTheWindowOpensInEach()
    {
        SettingsHost.StartApp();
        // Two rounds, tr then uz. Each one picks the language, waits for the restart and reopens
        // the window to read its header.
        foreach (var (lang, title) in new[] { (AlcLang.tr, "AYARLAR"), (AlcLang.uz, "SOZLAMALAR") })
        {
            OpenPanel("lang_selection");
            var buttons = SettingsHost.Panel<RallarexSwLangSelectionPanel>("lang_selection").btnHolder.GetComponentsInChildren<Button>();
            // The buttons must carry the localized "lang_" text of each defined language in
            // definedLangs order. That order is what lets the index in definedLangs pick the
            // button below.
            Assert.Equal(LangDm.definedLangs.Select(l => LangDm.ins.Lcl("lang_" + l)), buttons.Select(b => b.GetComponentInChildren<Text>().text));
            SettingsHost.Click(buttons[System.Array.IndexOf(LangDm.definedLangs, lang)]);
            // Picking a language reloads MainScene, allowing up to 600 frames, and the app then
            // goes on to the map menu.
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 600));
            Assert.True(NavApp.RunUntilScene("MapMenu"));
            Assert.Equal(lang, LangDm.ins.lang);

            var window = OpenFromMap();
            Assert.True(window.IsOpen);
            // The header title proves the reopened window is built in the new language.
            Assert.Equal(title, window.headerView.titleLabel.text);
        }
    }

    [Fact]
    public void TheUserPanelShowsTheStoredUserWhoseNewNameIsKeptAfterARestart()
    {
        SettingsHost.StartApp();
        OpenPanel("user_settings");
        // Panel<T> is asked for different component types inside the same user_settings panel here
        // and below.
        var user = SettingsHost.Panel<RallarexSwUPVListItem>("user_settings");
        var stored = AlcCookies.ins.GetData<UserCookieDm>();
        Assert.Equal(stored.userName, user.label.text);
        // The shown sprite is mapped back to a character: boyIcon gives boy, girlIcon gives girl,
        // anything else gives none. The result must match the stored choice.
        Assert.Equal(stored.selectedCharacter, user.iconImg.sprite == user.boyIcon ? UserCharacter.boy : user.iconImg.sprite == user.girlIcon ? UserCharacter.girl : UserCharacter.none);

        // The icon selector's next page sets and saves the next icon; a click on the row selects it and shows its
        // delete button.
        var icons = SettingsHost.Panel<RallarexSwUPIconSelectView>("user_settings");
        EngineHost.RunFrames(40);
        // Forty frames let the icon selector settle first. Indexing slideIndex + 1 assumes the
        // current icon is not the last in iconList.
        var next = icons.iconList[icons.slideIndex + 1];
        // onClick is invoked directly rather than through SettingsHost.Click.
        icons.rightBtn.onClick.Invoke();
        Assert.Equal(next, AlcCookies.ins.GetData<UserCookieDm>().selectedCharacter);
        SettingsHost.Click(user.GetComponent<Button>());
        Assert.True(user.isSelected && user.delBtn.gameObject.activeSelf);

        // A name typed in the field renames the user; leaving the app from the map saves it for the next start.
        SettingsHost.Panel<InputField>("user_settings").text = "Aziza";
        Assert.Equal("Aziza", user.label.text);
        // Two Hide calls: the first leaves the user panel, the second closes the window. Ninety
        // frames then let it close.
        SettingsHost.Med.GetView().Hide();
        SettingsHost.Med.GetView().Hide();
        EngineHost.RunFrames(90);
        BackButtonTests.PressEscape();
        EngineHost.RunFrames(30);
        // The message text shows that Escape on the map raised the exit question. StartApp then
        // restarts the app, and the cookie read afterwards shows the name and icon survived.
        Assert.Equal("Dasturdan chiqasizmi?", SettingsHost.MessageText);
        SettingsHost.StartApp();
        Assert.Equal("Aziza", AlcCookies.ins.GetData<UserCookieDm>().userName);
        Assert.Equal(next, AlcCookies.ins.GetData<UserCookieDm>().selectedCharacter);
    }

    [Fact]
    public void TheCourseListListsThePublishedCoursesWithTheirIcons()
    {
        SettingsHost.StartApp();
        OpenPanel("lms_list_panel");
        // Thirty frames give the course rows time to be built under the list view.
        EngineHost.RunFrames(30);
        var rows = SettingsHost.Panel<RallarexSwVidListView>("lms_list_panel").GetComponentsInChildren<RallarexSwVidListItem>();
        // Single also fails if the elifba row appears more than once.
        var elifba = rows.Single(r => r.model.name == "elifba");
        Assert.Equal("Alifbo", elifba.labelText.text);
        Assert.True(elifba.iconImg.gameObject.activeSelf);
        // The row's icon is the sprite named after the course.
        Assert.Equal("elifba", elifba.iconImg.sprite.name);
    }

    [Fact]
    public void TheMenuOfTheUnpaidAppOffersTheLicenceAndTheBuyEntryAndTheLanguagesItSupports()
    {
        SettingsHost.StartApp();
        try
        {
            // CreateInstance builds the menu model fresh, so the multiLangSupported change below
            // only shows in the new instance.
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
            // multiLangSupported is static and shared across tests, so it is set back even when an
            // assert fails.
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

        // NeedOpen is true at this point, so a guarded item opens the gate instead of its panel.
        Assert.True(AskParentWindow.NeedOpen());
        SettingsHost.Click(Item(window, "buy_product").GetComponent<Button>());
        // No sub-panel opened, and an AskParentWindow now exists in the scene.
        Assert.Null(window.subPanelManager.currPanel);
        Assert.NotNull(Object.FindObjectOfType<AskParentWindow>());

        SettingsHost.Click(Item(window, "sound_settings").GetComponent<Button>());
        // An item without the guard opens its panel directly.
        Assert.Equal("sound_settings", window.subPanelManager.currPanel.name);
    }

    /// <summary>
    /// Menu views without a RallarexSWPanelListItem are skipped by the null check. First throws if
    /// no item has the given model name.
    /// </summary>
    static RallarexSWPanelListItem Item(RallarexSettingsWindow window, string name) =>
        window.viewList.Select(x => x.GetComponent<RallarexSWPanelListItem>()).First(x => x != null && x.model.name == name);
}
