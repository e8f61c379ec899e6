/*
 * Stores per-build settings as a ScriptableObject asset created from the editor's asset menu, and
 * turns them into a runtime shared app config. CreateDefaultAppConfig copies the key, language and
 * release name, then picks content hosts by primary language: uz uses one host, every other
 * language the other. When baseAppDataUrl is empty, a fallback is built by appending releaseName;
 * otherwise the configured value is kept.
 */
using UnityEngine;

namespace App.Dm
{
    [CreateAssetMenu(fileName = "Data", menuName = "Data/Build Settings Dosyası Oluştur", order = 1)]
    public class BuildSettings : ScriptableObject
    {
        
        public string buildKey = "cyvirio_test";
        public string releaseName = "hll_20_04";
        public string dataVersion;
        public AlcLang primartLanguage = AlcLang.uz;
        public AppPublishType publishType = AppPublishType.ExternalTest;
        public AppPublisher publisher = AppPublisher.Cyvirio;
        public bool multiLanguageSupported = true;
        public string apiBaseUrl = "https://api.learning-app.example";
        public string apiBaseLocalHost = "https://api.learning-app.example";
        public string baseAppDataUrl = "https://api.learning-app.example/persistance";
        /// <summary>
        /// Returns a new config object on each call, and alternative media sources are always
        /// turned off.
        /// </summary>
        public Assets.Scripts.App.EvneMex.Helpers.versionDm.RallarexSharedAppConfig CreateDefaultAppConfig() {
            var conf = new Assets.Scripts.App.EvneMex.Helpers.versionDm.RallarexSharedAppConfig();
            conf.key = buildKey;
            conf.lang = primartLanguage;
            conf.releaseName = releaseName;
            conf.baseAppDataUrl =  baseAppDataUrl;
            conf.allowAlternaviveMediaSource = false;
            if (primartLanguage== AlcLang.uz) {
                if (string.IsNullOrEmpty(baseAppDataUrl)) {
                    conf.baseAppDataUrl = "https://www.content-a.example/alc4/persistance/" + releaseName;
                }
                conf.baseVideoUrl = "http://www.content-a.example/alc4/data/uz";
                // The bundle URL always ends with releaseName, so changing the release points
                // bundle loads at a different path.
                conf.bundleBaseUrl = "https://www.content-a.example/alc4/AssetBundles/" + releaseName;
            }
            else {
                if (string.IsNullOrEmpty(baseAppDataUrl)) {
                    conf.baseAppDataUrl = "https://api.learning-app.example/persistance/" + releaseName;
                }
                conf.baseVideoUrl = "https://www.content-b.example/alc4/data/tr";
                conf.bundleBaseUrl = "https://www.content-b.example/alc4/AssetBundles/" + releaseName;
            }
            return conf;
        }
    }
}
