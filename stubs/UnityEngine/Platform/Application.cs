// Stand-in for UnityEngine.Application (Unity engine): platform, paths and app facts from the environment:
// UNITY_PLATFORM (RuntimePlatform name, default WindowsEditor), UNITY_PERSISTENT_DATA_PATH (default
// <temp>/unity-standin/persistent), UNITY_TEMP_CACHE_PATH (default <temp>/unity-standin/cache), UNITY_DATA_PATH
// (default: the src/Assets folder found walking up from the app's base directory or the current directory),
// UNITY_STREAMING_ASSETS_PATH (default <dataPath>/StreamingAssets), UNITY_APP_VERSION (default 1.0.0),
// UNITY_PRODUCT_NAME, UNITY_COMPANY_NAME, UNITY_APP_IDENTIFIER, UNITY_INTERNET (NotReachable,
// ReachableViaLocalAreaNetwork or ReachableViaCarrierDataNetwork; default LAN). The Set* methods are the stand-in's
// own API for hosts and tests.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Application
    {
        static RuntimePlatform platformValue = EnvEnum("UNITY_PLATFORM", RuntimePlatform.WindowsEditor);
        static string persistentPath = Env("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "unity-standin", "persistent"));
        static string cachePath = Env("UNITY_TEMP_CACHE_PATH", Path.Combine(Path.GetTempPath(), "unity-standin", "cache"));
        static string dataPathValue = Env("UNITY_DATA_PATH", null) ?? FindAssetsFolder();
        static string streamingPath = Env("UNITY_STREAMING_ASSETS_PATH", null);
        static NetworkReachability reachability = EnvEnum("UNITY_INTERNET", NetworkReachability.ReachableViaLocalAreaNetwork);

        public static readonly List<string> openedUrls = new List<string>();
        public static bool quitRequested;

        public static RuntimePlatform platform => platformValue;
        public static bool isEditor => platformValue == RuntimePlatform.WindowsEditor || platformValue == RuntimePlatform.OSXEditor || platformValue == RuntimePlatform.LinuxEditor;
        public static bool isMobilePlatform => platformValue == RuntimePlatform.Android || platformValue == RuntimePlatform.IPhonePlayer;
        /// <summary>
        /// Always true in this stub, unlike Unity, where it is false in the editor outside play
        /// mode.
        /// </summary>
        public static bool isPlaying => true;
        public static string persistentDataPath => Ensure(persistentPath);
        public static string temporaryCachePath => Ensure(cachePath);
        public static string dataPath => dataPathValue;
        public static string streamingAssetsPath => streamingPath ?? Path.Combine(dataPathValue, "StreamingAssets");
        public static string version { get; private set; } = Env("UNITY_APP_VERSION", "1.0.0");
        public static string productName { get; private set; } = Env("UNITY_PRODUCT_NAME", "Program");
        public static string companyName { get; private set; } = Env("UNITY_COMPANY_NAME", "DefaultCompany");
        public static string identifier { get; private set; } = Env("UNITY_APP_IDENTIFIER", "com.DefaultCompany.Program");
        public static NetworkReachability internetReachability => reachability;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static void OpenURL(string url)
        {
            // Only records and logs the URL; Unity opens it with the system's handler.
            openedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>
        /// Only sets quitRequested for the host to read; the Unity player shuts down.
        /// </summary>
        public static void Quit() => quitRequested = true;

        public static void SetPlatform(RuntimePlatform value) => platformValue = value;
        public static void SetPersistentDataPath(string path) => persistentPath = path;
        public static void SetTemporaryCachePath(string path) => cachePath = path;
        public static void SetDataPath(string path) => dataPathValue = path;
        public static void SetStreamingAssetsPath(string path) => streamingPath = path;
        public static void SetVersion(string value) => version = value;
        public static void SetInternetReachability(NetworkReachability value) => reachability = value;

        static string Ensure(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        static string Env(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        static T EnvEnum<T>(string name, T fallback) where T : struct =>
            Enum.TryParse(Env(name, ""), true, out T value) ? value : fallback;

        static string FindAssetsFolder()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var assets = Path.Combine(dir.FullName, "src", "Assets");
                    if (Directory.Exists(assets)) return assets;
                }
            }
            return Path.Combine(AppContext.BaseDirectory, "Assets");
        }
    }
}
