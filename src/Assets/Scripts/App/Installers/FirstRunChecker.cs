/*
 * Runs once per new build version. It compares the version stored in PlayerPrefs with
 * Application.version, and when they differ it stores the new version and deletes the stored
 * per-language URL keys. It also deletes two copied asset folders under persistentDataPath and
 * records the app's write, data and cache paths in PlayerPrefs.
 */
using System.IO;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Utils;
using UnityEngine;

namespace Assets.Scripts.App.Installers
{
    public class FirstRunChecker
    {
        public const string KEY_VERSION = "app_build_version";

        public static void Run()
        {
            var prev = PlayerPrefs.GetString(KEY_VERSION);
            if (Application.version != prev)
            {
                bool updateFlag = false;

                if (prev != null)
                {
                    updateFlag = true;
                }

                FirstRunAction(updateFlag);
            }
        }

        private static void FirstRunAction(bool updateFlag)
        {
            // The version is written first, so the next launch of the same build skips this
            // action.
            PlayerPrefs.SetString(KEY_VERSION, Application.version);

            DeleteLangKey("BundleBaseUrl");
            DeleteLangKey("BaseVideoUrl");
            DeleteLangKey("BaseAppDataUrl");
            FileIOUtils.DeleteDirectory(Path.Combine(Application.persistentDataPath, "StreamingAssets"));
            FileIOUtils.DeleteDirectory(Path.Combine(Application.persistentDataPath, "PostBuildStreamingAssets"));

            PlayerPrefs.SetString("rallarex_write_path", Application.persistentDataPath);
            PlayerPrefs.SetString("rallarex_app_data_path", Application.dataPath);
            PlayerPrefs.SetString("rallarex_cache_path", Application.temporaryCachePath);
        }

        private static void DeleteLangKey(string key)
        {
            foreach (var lang in LangDm.definedLangs)
            {
                // The key is the lower-cased language name, an underscore and the key; for
                // example, a language "En" with "BundleBaseUrl" gives "en_BundleBaseUrl". One key
                // is removed for each entry in LangDm.definedLangs.
                var keyStr = lang.ToString().ToLower() + "_" + key;
                var val = PlayerPrefs.GetString(keyStr);
                PlayerPrefs.DeleteKey(keyStr);
                Debug.Log(keyStr + " silindi ..." + val);
            }
        }
    }
}
