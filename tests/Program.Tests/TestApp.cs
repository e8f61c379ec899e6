using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Dm;
using Assets.Scripts.App.Installers;
using UnityEngine;
using UnityEngine.SceneManagement;

// Runs the app on the engine stand-in as the start does, with its own persistent folder, and keeps what it logs.
static class TestApp
{
    public static readonly List<string> Log = new List<string>();
    // The BuildSettings asset MainScene's AlcPreInitializer holds; a test may point its hosts elsewhere.
    public static readonly BuildSettings Settings = Host.CreateBuildSettings();
    static bool registered, started;

    static TestApp()
    {
        var dir = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
        Application.SetPersistentDataPath(Path.Combine(dir, "persistent"));
        Application.SetTemporaryCachePath(Path.Combine(dir, "cache"));
        Debug.writeToConsole = false;
        Debug.logged += (type, message) => Log.Add(message);
    }

    // Makes this process the installed player the start runs as (the Windows player, or the platform given), its hosts
    // the stand-in server, which sends the player its data on its first run: the code's purchase locks hold, and only
    // the test's own UnityPurchasing.SetBoughtForTest buys. Called before the app first starts.
    public static void AsPlayer(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
    {
        Host.AsPlayer(platform);
        Settings.apiBaseUrl = Settings.apiBaseLocalHost = Host.ServerUrl;
        Settings.baseAppDataUrl = Host.ServerUrl + "/persistance";
    }

    // Loads MainScene; after the first time the app restarts the way RestartCommand restarts it.
    public static void Start()
    {
        if (!registered)
        {
            Host.RegisterContent(Settings);
            registered = true;
        }
        if (started)
        {
            AppStartupManager.SetLangChangeFlag(true);
            App.EvneMex.ResManager.ins?.bundleManager.UnloadAllBundles();
        }
        started = true;
        Log.Clear();
        SceneManager.LoadScene("MainScene");
        // The load happens at the next frame start; until then the scene of an earlier start is still active.
        EngineHost.RunFrame();
    }

    // The services in the order the startup queue initialized them.
    public static List<string> Initialized() =>
        Log.Where(m => m.EndsWith(" initialize")).Select(m => m.Substring(0, m.Length - " initialize".Length)).ToList();
}
