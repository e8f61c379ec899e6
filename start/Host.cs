// The host's part of the program: what Unity's player does before the project's code runs. It makes the machine the
// installed player (its platform, its StreamingAssets, the stand-in server for its hosts), registers the content of
// the scenes and the prefabs that Unity would read from its asset files (blank art), creates the BuildSettings asset
// pointing every host at this machine, and loads MainScene.
using System;
using System.Collections.Generic;
using System.IO;
using App.Comp;
using App.Dm;
using Assets.Scripts.App.Comp.Effects;
using Assets.Scripts.App.Comp.Notifier;
using Assets.Scripts.App.Comp.RallarexUI.RallarexSplash;
using Assets.Scripts.App.Installers;
using Assets.Scripts.Common.CommonComps.AskParent;
using Assets.Scripts.Mdl.Media.Video;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
    // Where the app's API and content hosts are (APP_SERVER_URL, or the server AsPlayer brings up); nothing the code
    // names is ever called.
    public static string ServerUrl = Environment.GetEnvironmentVariable("APP_SERVER_URL") ?? "http://127.0.0.1:8765";
    // The stand-in server running in this process, if AsPlayer brought one up.
    public static ContentServer Server;

    // An installed player (the Windows player, or the platform given), unless UNITY_PLATFORM names the platform: the
    // code keeps its purchase locks there (it opens them in the editor). The Windows player's StreamingAssets hold its
    // in-app bundles and no data files, so its first run downloads the data (unless UNITY_STREAMING_ASSETS_PATH names
    // other ones). Unless APP_SERVER_URL names a server, the stand-in server comes up in this process on a free port,
    // serving the app data and stubs/Server/content.
    public static void AsPlayer(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
    {
        if (Environment.GetEnvironmentVariable("UNITY_PLATFORM") == null) Application.SetPlatform(platform);
        var appData = Path.Combine(Application.dataPath, "PostBuildStreamingAssets");
        if (Application.platform == RuntimePlatform.WindowsPlayer && Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH") == null)
            Application.SetStreamingAssetsPath(Path.Combine(appData, ".StandaloneWindows64"));
        if (Server != null || Environment.GetEnvironmentVariable("APP_SERVER_URL") != null) return;
        Server = new ContentServer(Path.Combine(Application.dataPath, "..", "..", "stubs", "Server", "content"), appData).Start();
        ServerUrl = Server.Url;
    }

    public static BuildSettings CreateBuildSettings()
    {
        var settings = ScriptableObject.CreateInstance<BuildSettings>();
        settings.apiBaseUrl = ServerUrl;
        settings.apiBaseLocalHost = ServerUrl;
        settings.baseAppDataUrl = ServerUrl + "/persistance";
        return settings;
    }

    public static void RegisterContent(BuildSettings settings)
    {
        AldeVex.CyvirioProtocol.baseuri = ServerUrl;
        Resources.RegisterPrefab("Prefabs/Notifier/ScalingToast", ToastPrefab("ScalingToast").gameObject);
        Resources.RegisterPrefab("Prefabs/Panels/MessageBox", MessageBoxPrefab("MessageBox").gameObject);
        Resources.RegisterPrefab("Prefabs/Panels/AskParentCanvas", Blank.Prefab<AskParentWindow>("AskParentCanvas").gameObject);
        Resources.RegisterPrefab("Prefabs/PlatformSpecific/PcAppIntroContainer", Blank.Prefab<AppIntroPlayer>("PcAppIntroContainer").gameObject);
        var messageBox = MessageBoxPrefab("MessageBoxView").gameObject;
        var splash = EngineHost.NewPrefab("RallarexSplashCanvas", go =>
            Blank.Fill(go.AddComponent<RallarexSplashCanvas>()).progressHolder.AddComponent<CanvasGroup>(), rectTransform: true)
            .GetComponent<RallarexSplashCanvas>();

        EngineHost.RegisterScene("MainScene", () =>
        {
            var pre = new GameObject("AlcPreInitializer").AddComponent<AlcPreInitializer>();
            pre.buildSettings = settings;
            var startup = new GameObject("AppStartupManager").AddComponent<AppStartupManager>();
            startup.prefabs = new List<GameObject> { messageBox };
            var rallarex = new GameObject("Rallarex").AddComponent<Rallarex>();
            rallarex.splashPrefabTr = splash;
            rallarex.sceneFader = Blank.SceneObject<SceneFader>("SceneFader");
            rallarex.sceneFader.transform.SetParent(rallarex.transform, false);
            rallarex.startSceneKey = "MapMenu";
            // The bundle download panel, which a player without in-app bundles shows while a scene's bundles come in; its
            // show/hide toggle (with the button and image it looks up) starts before the panel hides itself.
            var downloads = new GameObject("BundleDownloadControlPanel", typeof(RectTransform));
            var toggle = new GameObject("showHidetoggleBtn", typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button))
                .AddComponent<Assets.Scripts.App.Comp.AlcUI.UIButtons.ToggleButton>();
            toggle.transform.SetParent(downloads.transform, false);
            var panel = downloads.AddComponent<Assets.Scripts.Mdl.Lms.LmsDownload.BundleDownloadControlPanel>();
            panel.showHidetoggleBtn = toggle;
            Blank.Fill(panel);
            downloads.transform.SetParent(rallarex.transform, false);
        });
        EngineHost.RegisterScene("MapMenu", () => MapMenuScene.Build());
    }

    // The message box: on its canvas keyed "messageBox", its buttons holder points back at the box, its option button
    // template holds a label and a layout element.
    static MessageBoxView MessageBoxPrefab(string name) => EngineHost.NewPrefab(name, go =>
    {
        go.AddComponent<Canvas>();
        go.AddComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);
        go.AddComponent<Assets.Scripts.Common.CommonUI.UIComps.FenbetoCanvasRect>().key = "messageBox";
        var holder = Blank.Fill(go.AddComponent<MessageBoxView>()).btnsHolder;
        UnityEngine.Object.DestroyImmediate(holder.parentView.gameObject, true);
        holder.parentView = go.GetComponent<MessageBoxView>();
        var option = holder.customBtnPrefab.gameObject;
        option.AddComponent<UnityEngine.UI.LayoutElement>();
        new GameObject("Label", typeof(RectTransform), typeof(UnityEngine.UI.Text)).transform.SetParent(option.transform, false);
    }, rectTransform: true).GetComponent<MessageBoxView>();

    // The toast: its label fits its text, its canvas has the screen's size.
    static ToastView ToastPrefab(string name) => EngineHost.NewPrefab(name, go =>
    {
        var view = Blank.Fill(go.AddComponent<ToastView>());
        view.label.gameObject.AddComponent<UnityEngine.UI.ContentSizeFitter>();
        view.canvasRect.sizeDelta = new Vector2(Screen.width, Screen.height);
    }, rectTransform: true).GetComponent<ToastView>();
}
