// The host's part of the program: what Unity's player does before the project's code runs. It registers the
// content of the scenes and the prefabs that Unity would read from its asset files (blank art), creates the
// BuildSettings asset pointing every host at this machine, and loads MainScene.
using System;
using System.Collections.Generic;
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
    // Where the app's API and content hosts are; nothing the code names is ever called.
    public static string ServerUrl => Environment.GetEnvironmentVariable("APP_SERVER_URL") ?? "http://127.0.0.1:8765";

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
        Resources.RegisterPrefab("Prefabs/Notifier/ScalingToast", Blank.Prefab<ToastView>("ScalingToast").gameObject);
        Resources.RegisterPrefab("Prefabs/Panels/MessageBox", Blank.Prefab<MessageBoxView>("MessageBox").gameObject);
        Resources.RegisterPrefab("Prefabs/Panels/AskParentCanvas", Blank.Prefab<AskParentWindow>("AskParentCanvas").gameObject);
        Resources.RegisterPrefab("Prefabs/PlatformSpecific/PcAppIntroContainer", Blank.Prefab<AppIntroPlayer>("PcAppIntroContainer").gameObject);
        var messageBox = Blank.Prefab<MessageBoxView>("MessageBoxView").gameObject;
        var splash = Blank.Prefab<RallarexSplashCanvas>("RallarexSplashCanvas");
        splash.progressHolder.AddComponent<CanvasGroup>(); // the splash fades its progress bar in and out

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
        });
        EngineHost.RegisterScene("MapMenu", () => Blank.SceneObject<LmsMapMenu>("MapMenu"));
    }
}
