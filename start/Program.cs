/*
 * Boots the app headlessly as an installed player: it registers the build settings with the host,
 * loads MainScene, then steps frames until the AppStartupManager, once found after a scene load,
 * can no longer be found and MapMenu is the active scene. Exit code 0 means this happened within
 * the frame limit, 1 that it did not.
 */
using System;
using System.Linq;
using Assets.Scripts.App.Installers;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts the app as Unity's installed player would: MainScene is loaded and frames run until the map menu is up.
public static class Program
{
    public static int Main(string[] args)
    {
        // The first argument must be an integer, since int.Parse throws otherwise; without one the
        // run is capped at 3000 frames.
        int frames = args.Length > 0 ? int.Parse(args[0]) : 3000;
        Host.AsPlayer();
        Console.WriteLine("running as " + Application.platform + (Host.Server != null ? ", stand-in server on " + Host.ServerUrl : ", server " + Host.ServerUrl));
        Host.RegisterContent(Host.CreateBuildSettings());
        bool managerSeen = false, managerDone = false;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("scene loaded: " + scene.name);
            managerSeen |= UnityEngine.Object.FindObjectOfType<AppStartupManager>() != null;
        };
        SceneManager.LoadScene("MainScene");

        bool ready = EngineHost.RunUntil(() =>
        {
            if (managerSeen && UnityEngine.Object.FindObjectOfType<AppStartupManager>() == null && !managerDone)
            {
                managerDone = true;
                Console.WriteLine("startup manager completed");
            }
            return managerDone && SceneManager.GetActiveScene().name == "MapMenu";
        }, frames);
        // Thirty more frames run whether or not the menu was reached, before the server's request
        // log is read.
        EngineHost.RunFrames(30);
        if (Host.Server != null)
        {
            int files = Host.Server.Requests.Count(r => r.Contains("/StreamingAssets/"));
            Console.WriteLine(files > 0 ? "data downloaded from the stand-in server: " + files + " files"
                : "data checked with the stand-in server: up to date");
        }
        Console.WriteLine(ready ? "map menu is running" : "the map menu was not reached");
        return ready ? 0 : 1;
    }
}
