using System;
using System.Collections.Generic;
using App.Comp;
using Assets.Scripts.Cyvirio.CyvirioSettingsPanels;
using Assets.Scripts.Mdl.DeskopUpdate;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.SettingsWindow;
using Assets.Scripts.Mdl.SettingsWindow.subPanels;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.userPanel;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.videoPanel;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel;
using App.Dm;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The host's part for the settings window: the "Panels/SettingsCanvas" prefab that Unity would read from its asset
// files, with the list item template, the header and one child object per sub-panel named as the menu data names it.
static class SettingsHost
{
    static readonly Dictionary<string, Type> Panels = new Dictionary<string, Type>
    {
        { "user_settings", typeof(RallarexSwUPVListItem) },
        { "sound_settings", typeof(RallarexSwSoundSettingsPanel) },
        { "content_settings", null },
        { "video_settings", typeof(RallarexSwVidSettingsPanel) },
        { "lms_list_panel", typeof(RallarexSwVidListView) },
        { "video_download_panel", null },
        { "bundle_download_panel", null },
        { "patch_download_panel", typeof(RallarexExeLoadingView) },
        { "UzLicanseInitial", typeof(CyvirioLicanseInitialPanel) },
        { "SignIn", typeof(CyvirioLoginPanelView) },
        { "SignUp", typeof(CyvirioSignUpPanelView) },
        { "ForgotPassword", typeof(CyvirioForgotPasswordPanelView) },
        { "ForgetCodeConfirmation", typeof(CyvirioForgotPassConfirmPanelView) },
        { "ResetPassword", typeof(CyvirioResetPasswordPanelView) },
        { "licanse_settings", typeof(RallarexSwLisanceSettingsPanel) },
        { "licanse_info", typeof(CyvirioLicanseInfoPanel) },
        { "buy_product", null },
        { "lang_selection", typeof(RallarexSwLangSelectionPanel) },
        { "about", typeof(RallarexSwfAboutPanelView) },
    };

    public static void RegisterPrefab()
    {
        var prefab = EngineHost.NewPrefab("SettingsCanvas", go =>
        {
            var window = go.AddComponent<RallarexSettingsWindow>();
            window.coverView = Child("cover", go.transform).AddComponent<CanvasGroup>();
            window.contentHolder = (RectTransform)Child("content", go.transform).transform;
            window.headerView = Blank.Fill(Child("header", window.contentHolder).AddComponent<AlcSWHeaderView>());
            window.listItemHolder = (RectTransform)Child("list", window.contentHolder).transform;
            var item = Child("listItem", window.listItemHolder);
            item.AddComponent<Button>();
            window.listItemPrefab = Blank.Fill(item.AddComponent<AlcSWListItem>());
            window.subPanelManager = Child("panels", window.contentHolder).AddComponent<RallarexSettingsPanelManager>();
            foreach (var panel in Panels)
            {
                var panelGo = Child(panel.Key, window.subPanelManager.transform);
                panelGo.AddComponent<RallarexSettingsSubPanelView>().cg = panelGo.AddComponent<CanvasGroup>();
                // The panel's own view sits on a child: the sub-panel initialises its own components and its children's.
                if (panel.Value != null) Blank.Fill((Component)Child("view", panelGo.transform).AddComponent(panel.Value));
            }
            var buy = Child("buyButton", window.subPanelManager.transform.Find("buy_product"));
            buy.AddComponent<Button>();
            Blank.Fill(buy.AddComponent<IAPBuyButton>());
            // The user panel: the user's row is a button; beside it the name field and the icon selector with a page
            // per icon.
            var user = window.subPanelManager.transform.Find("user_settings");
            user.GetComponentInChildren<RallarexSwUPVListItem>().gameObject.AddComponent<Button>();
            Child("nameField", user).AddComponent<InputField>().gameObject.AddComponent<RallarexSwUPNameInputField>();
            var icons = Blank.Fill(Child("iconSelect", user).AddComponent<RallarexSwUPIconSelectView>());
            for (var i = 0; i < 3; i++) Child("icon" + i, icons.holder);
            // The licence panel's Cyvirio description sits in a holder of its own, which the desktop player hides.
            var initial = window.subPanelManager.GetComponentInChildren<CyvirioLicanseInitialPanel>();
            initial.cyvirioDescriptionLabel.transform.SetParent(Child("cyvirioDescription", initial.transform).transform, false);
            // Each language button and each course row is a button with its label.
            Child("Text", window.subPanelManager.GetComponentInChildren<RallarexSwLangSelectionPanel>().langBtnPrefab.transform).AddComponent<Text>();
            window.subPanelManager.GetComponentInChildren<RallarexSwVidListView>().listItemPrefab.gameObject.AddComponent<Button>();
        }, rectTransform: true);
        Resources.RegisterPrefab("Prefabs/Panels/SettingsCanvas", prefab);
    }

    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }

    // Starts the app to the map menu with the settings window's prefab registered.
    public static void StartApp()
    {
        RegisterPrefab();
        NavApp.StartOnMap();
    }

    public static RallarexSettingsWindowMed Med => App.EvneMex.Facade.ins.GetMediator<RallarexSettingsWindowMed>();

    public static T Panel<T>(string name) where T : Component =>
        Med.GetView().subPanelManager.transform.Find(name).GetComponentInChildren<T>(true);

    // The text of the message box and a click on one of its buttons, as the user would give it.
    public static string MessageText => UnityEngine.Object.FindObjectOfType<MessageBoxView>()?.textArea.text;

    public static void ClickMessageButton(int key)
    {
        UnityEngine.Object.FindObjectOfType<MessageBoxView>().OnBtnClick(key);
        EngineHost.RunFrames(2);
    }

    public static void Click(Button button)
    {
        UnityEngine.EventSystems.EventSystem.SimulateClick(button.gameObject);
        EngineHost.RunFrames(2);
    }
}

// A receipt as the app stores it (the player prefs PaymentDm reads at startup), and PaymentDm built again on it as
// the startup queue builds it.
static class PurchaseHost
{
    // On a store player (Android) the test buys the product in the store and the store's purchase reaches the app as
    // the buy button sends it: the app stores the receipt and restarts onto its map.
    public static void BuyInStore()
    {
        UnityPurchasing.SetBoughtForTest(StorePaymentListener.kProductIDNonConsumable);
        PaymentDm.instance.GetListenerOfType<StorePaymentListener>().BuyNonConsumable();
        Assert.True(EngineHost.RunUntil(() => PaymentDm.hasReceip, 10));
        Assert.True(EngineHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainScene", 600));
        Assert.True(NavApp.RunUntilScene("MapMenu"));
    }

    public static void ClearStoredReceipt()
    {
        PlayerPrefs.DeleteKey("hsrpt");
        PlayerPrefs.DeleteKey("alcpymthd");
        Rebuild();
    }

    public static void Rebuild()
    {
        PaymentDm.instance?.Destroy();
        new PaymentDm().Initialize();
    }
}

static class ServerApp
{
    // The app restarted as the Windows player onto the project's stand-in server, as its API and its licence and
    // account host; the licence model is forgotten after the test.
    public static void With(Action<ContentWorld> test)
    {
        using (var world = new ContentWorld(RuntimePlatform.WindowsPlayer))
        {
            try
            {
                SettingsHost.StartApp();
                // The start's registration points the licence host at the start's server; this test's is the world's.
                AldeVex.CyvirioProtocol.baseuri = world.Server.Url;
                test(world);
            }
            finally
            {
                AldeVex.CyvirioProtocol.baseuri = Host.ServerUrl;
                var model = UserLisanceModelHelper.GetModel();
                model.licanseState = UserLisanceState.waitForConfirm;
                model.LisanceKey = null;
            }
        }
    }
}
