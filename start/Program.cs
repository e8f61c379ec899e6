using System;
using Assets.Scripts.App.Installers;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts the app as Unity's player would: MainScene is loaded and frames run until the map menu is up.
public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 3000;
        Host.RegisterContent(Host.CreateBuildSettings());
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name);
        SceneManager.LoadScene("MainScene");

        bool managerSeen = false, managerDone = false;
        bool ready = EngineHost.RunUntil(() =>
        {
            bool exists = UnityEngine.Object.FindObjectOfType<AppStartupManager>() != null;
            managerSeen |= exists;
            if (managerSeen && !exists && !managerDone)
            {
                managerDone = true;
                Console.WriteLine("startup manager completed");
            }
            return managerDone && SceneManager.GetActiveScene().name == "MapMenu";
        }, frames);
        EngineHost.RunFrames(30);
        Console.WriteLine(ready ? "map menu is running" : "the map menu was not reached");
        return ready ? 0 : 1;
    }
}
