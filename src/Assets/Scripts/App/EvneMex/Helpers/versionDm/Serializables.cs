/*
 * Serializable models for an update check: UpdateReqResultModel carries update-available flags, a
 * failure flag, version strings and a resource XML path. It embeds a RallarexSharedAppConfig with
 * the base URLs, the language and the release name.
 */
using System;

namespace Assets.Scripts.App.EvneMex.Helpers.versionDm
{

    [Serializable]
    public class RallarexSharedAppConfig
    {
        public int id;
        public string key;
        public string baseVideoUrl;
        public string baseAppDataUrl;
        public string bundleBaseUrl;
        public global::App.Dm.AlcLang lang;
        public bool allowAlternaviveMediaSource;
        public string releaseName;
    }

    [Serializable]
    public class UpdateReqResultModel
    {
        public bool resUpdateAvaible;
        public bool appUpdateAvaible;
        public string resXmlPath;
        public bool isFail;
        public string resVersion;
        public string appVersion;
        public string info;
        public int dbKey;
        public RallarexSharedAppConfig config;
    }
}
