using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.App.Installers;
using UnityEngine;
using UnityEngine.SceneManagement;

// Runs the app on the engine stand-in as the start does, with its own persistent folder, and keeps what it logs.
static class TestApp
{
    public static readonly List<string> Log = new List<string>();
    static bool registered, started;

    static TestApp()
    {
        var dir = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
        Application.SetPersistentDataPath(Path.Combine(dir, "persistent"));
        Application.SetTemporaryCachePath(Path.Combine(dir, "cache"));
        Debug.writeToConsole = false;
        Debug.logged += (type, message) => Log.Add(message);
    }

    // Loads MainScene; after the first time the app restarts the way a language change restarts it.
    public static void Start()
    {
        if (!registered)
        {
            Host.RegisterContent(Host.CreateBuildSettings());
            registered = true;
        }
        if (started) AppStartupManager.SetLangChangeFlag(true);
        started = true;
        Log.Clear();
        SceneManager.LoadScene("MainScene");
        // The load happens at the next frame start; run it so the scene a previous test left is gone.
        EngineHost.RunFrame();
    }

    // The services in the order the startup queue initialized them.
    public static List<string> Initialized() =>
        Log.Where(m => m.EndsWith(" initialize")).Select(m => m.Substring(0, m.Length - " initialize".Length)).ToList();
}
