/*
 * Holds the app's settings as a singleton in ins. The constructor seeds API and data URLs from
 * AlcPreInitializer's build settings, so that must exist first. Initialize parses the "RsPrms" XML
 * resource, derives langCode, and appends the release name to bundleBaseUrl. It then lets values
 * saved in PlayerPrefs replace the data, video and bundle URLs, trims a language suffix from the
 * video URL, and calls AlcConfig.InitConfig. OverrideSettings applies a shared config and saves
 * its non-empty URLs under language-prefixed keys, so a later Initialize picks them up again.
 */
using Assets.Scripts.App.EvneMex.Helpers;
using Assets.Scripts.App.EvneMex.Helpers.versionDm;
using Assets.Scripts.Common.Extensions;
using App.EvneMex;
using App.EvneMex.Helpers;
using App.Core;
using App.Dm;
using System;
using System.Xml;
using UnityEngine;
namespace Assets.Scripts.App.Dm.Serializable
{
    public class AppSettings : GroupParamsBase, ISingletion
    {
        public AlcLang langCode;
        public static AppSettings ins;
        public string lang { get; set; }
        public string appVersion { get; set; }
        public string baseVideoUrl { get; set; }
        public string baseAppDataUrl { get; set; }
        public string apiBaseUrl { get; private set; }
        public string apiBaseLocalHost { get; private set; }
        public string bundleBaseUrl { get; set; }
        public string forgetKeyUrl { get; set; }
        public string buyKeyUrl { get; set; }

        public AppSettings()
        {
            var buildSettings = AlcPreInitializer.instance.buildSettings;
            apiBaseUrl = buildSettings.apiBaseUrl;
            apiBaseLocalHost = buildSettings.apiBaseLocalHost;
            baseAppDataUrl = buildSettings.baseAppDataUrl;
        }

        public static AppSettings CreateInstance()
        {
            // Assigns the static ins and returns the same object.
            return ins = new AppSettings();
        }

        public void Initialize()
        {
            var text = PerResIO.GetRallarexResXmlText("RsPrms");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(text);
            Parse(doc.DocumentElement);
            // lang must hold an AlcLang name once parsing is done.
            langCode = lang.ParseEnum<AlcLang>();
            var releaseName = AlcPreInitializer.instance.buildSettings.releaseName;

            if (!string.IsNullOrEmpty(bundleBaseUrl))
            {
                // The release name is appended before the saved values are read. A saved
                // BundleBaseUrl therefore replaces this value as is, without the release name.
                bundleBaseUrl = bundleBaseUrl + "/" + releaseName;
            }

            baseAppDataUrl = PlayerPrefsGetString("BaseAppDataUrl", baseAppDataUrl);
            baseVideoUrl = PlayerPrefsGetString("BaseVideoUrl", baseVideoUrl);
            bundleBaseUrl = PlayerPrefsGetString("BundleBaseUrl", bundleBaseUrl);

            // Removes a trailing two-letter language folder. For example, ".../video/tr" becomes
            // ".../video", and GetVideoPath adds the language back.
            if (baseVideoUrl.EndsWith("/uz") || baseVideoUrl.EndsWith("/tr"))
            {
                baseVideoUrl = baseVideoUrl.Substring(0, baseVideoUrl.Length - 3);
            }


            AlcConfig.InitConfig();
        }
        public void OverrideSettings(AlcSharedAppConfig config)
        {
            if (!string.IsNullOrEmpty(config.baseAppDataUrl))
            {
                baseAppDataUrl = config.baseAppDataUrl;
                // The untrimmed URL is saved. Initialize trims the video URL again after reading
                // it back.
                PlayerPrefsSetString("BaseAppDataUrl", config.baseAppDataUrl);
            }

            if (!string.IsNullOrEmpty(config.baseVideoUrl))
            {
                baseVideoUrl = config.baseVideoUrl;
                if (baseVideoUrl.EndsWith("/uz") || baseVideoUrl.EndsWith("/tr"))
                {
                    baseVideoUrl = baseVideoUrl.Substring(0, baseVideoUrl.Length - 3);
                }
                PlayerPrefsSetString("BaseVideoUrl", config.baseVideoUrl);
            }

            if (!string.IsNullOrEmpty(config.bundleBaseUrl))
            {
                bundleBaseUrl = config.bundleBaseUrl;
                PlayerPrefsSetString("BundleBaseUrl", config.bundleBaseUrl);
            }

            // Alternative media sources being disallowed sets the video model's YouTube block
            // flag.
            Assets.Scripts.Mdl.Media.Video.VideoDm.MimetoVideoModelBase.blockYoutube = !config.allowAlternaviveMediaSource;

        }

        public void PlayerPrefsSetString(string key, string val)
        {
            // Keys are the language's string form plus "_" plus the name. Each language keeps its
            // own saved URLs, and switching language reads a different set.
            PlayerPrefs.SetString(LangDm.GetLang().ToString() + "_" + key, val);
        }
        public string PlayerPrefsGetString(string key, string defVal)
        {
            return PlayerPrefs.GetString(LangDm.GetLang().ToString() + "_" + key, defVal);
        }
        public string GetStringByProp(string propName)
        {
            // propName must name a public instance property of type string. GetProperty returns
            // null for an unknown name, which then throws, and a property of another type fails
            // the cast.
            return (string)this.GetType().GetProperty(propName).GetValue(this, null);
        }
        public void Destroy()
        {
            ins = null;
        }
    }
}
