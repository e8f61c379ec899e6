using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// A world of its own for the content tests: a fresh persistent folder and bundle cache, a copy of the app's data
// that is both the app's data folder and what the stand-in server serves, the app's hosts pointed at that server,
// and the platform the test asks for (the Windows player with its in-app bundles). Dispose puts the engine's
// settings back.
sealed class ContentWorld : IDisposable
{
    public readonly string Root, AppData, Content;
    public readonly ContentServer Server;
    readonly string persistent = Application.persistentDataPath, cache = Application.temporaryCachePath, streaming = Application.streamingAssetsPath;
    readonly string dataPath = Application.dataPath, api = TestApp.Settings.apiBaseUrl, appData = TestApp.Settings.baseAppDataUrl;
    readonly RuntimePlatform platform = Application.platform;

    public ContentWorld(RuntimePlatform platform)
    {
        Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "content-world-" + Guid.NewGuid().ToString("N"))).FullName;
        AppData = Copy(Path.Combine(dataPath, "PostBuildStreamingAssets"), Path.Combine(Root, "Assets", "PostBuildStreamingAssets"));
        Content = Copy(Path.Combine(dataPath, "..", "..", "stubs", "Server", "content"), Path.Combine(Root, "content"));
        Server = new ContentServer(Content, AppData).Start();
        var prms = Path.Combine(AppData, "Xml", "rs_uz", "RsPrms.xml");
        File.WriteAllText(prms, File.ReadAllText(prms).Replace("http://127.0.0.1:8765", Server.Url));

        Application.SetDataPath(Path.Combine(Root, "Assets"));
        Application.SetPersistentDataPath(Path.Combine(Root, "persistent"));
        Application.SetTemporaryCachePath(Path.Combine(Root, "cache"));
        Application.SetPlatform(platform);
        if (platform == RuntimePlatform.WindowsPlayer)
            Application.SetStreamingAssetsPath(Path.Combine(dataPath, "PostBuildStreamingAssets", ".StandaloneWindows64"));
        TestApp.Settings.apiBaseUrl = TestApp.Settings.apiBaseLocalHost = Server.Url;
        TestApp.Settings.baseAppDataUrl = Server.Url + "/persistance";
        App.EvneMex.Helpers.PerResIO.Init();
    }

    // Starts (or restarts) the app and runs it until the map menu is up.
    public bool StartApp(int frames = 1500)
    {
        TestApp.Start();
        return EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MapMenu", frames);
    }

    // Writes a file under the served app data (and the app's own data folder).
    public void Write(string relative, string text)
    {
        var file = Path.Combine(AppData, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    // Writes a folder of assets under the server's content folder: a bundle as the stand-in sends it.
    public void Bundle(string relative, params (string file, string text)[] assets)
    {
        foreach (var (file, text) in assets)
        {
            var path = Path.Combine(Content, relative, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }
    }

    public int Requests(string pathPart) => Server.Requests.Count(r => r.Contains(pathPart));

    public void Dispose()
    {
        Server.Dispose();
        AssetBundle.UnloadAllAssetBundles(true);
        Application.SetPlatform(platform);
        Application.SetDataPath(dataPath);
        Application.SetPersistentDataPath(persistent);
        Application.SetTemporaryCachePath(cache);
        Application.SetStreamingAssetsPath(streaming);
        TestApp.Settings.apiBaseUrl = TestApp.Settings.apiBaseLocalHost = api;
        TestApp.Settings.baseAppDataUrl = appData;
        App.EvneMex.Helpers.PerResIO.Init();
    }

    static string Copy(string from, string to)
    {
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            var relative = Path.GetRelativePath(from, file);
            if (relative.Split(Path.DirectorySeparatorChar).Any(part => part.StartsWith("."))) continue;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(to, relative)));
            File.Copy(file, Path.Combine(to, relative));
        }
        return to;
    }
}
