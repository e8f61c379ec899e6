/*
 * Builds download and API URLs from the base addresses in AppSettings.ins, so AppSettings must be
 * created and initialized first. Version strings lose their dots before being used as path
 * segments. Bundle URLs add the platform name, video URLs add the current language, and API URLs
 * append fixed route paths to apiBaseUrl. In the editor, bundle URLs are replaced by a fixed local
 * server path.
 */
using Assets.Scripts.App.EvneMex;
using Assets.Scripts.App.Dm.Serializable;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Common.Utils;
using App.EvneMex;
using App.Dm;
using System;
using UnityEngine;
namespace Assets.Scripts.App.Dm.DirDm
{
    public class AlcUrlProvider
    {
    
        public static string resourcesRoot_sil
        {
            get; private set;
        }

        /// <summary>
        /// These constants match the route literals used by the URL getters below, but the getters
        /// don't read them. Changing one does not change the other.
        /// </summary>
        public class ApiConstants
        {
            public const string VERSION_CHECK = "update/CheckVersion";
            public const string USER_REGISTER = "lkk/register";
            public const string KEY_VALIDATE = "lkk/validateKey";
            public const string PATCH_INFO = "lkk/getPatchInfo";
            public const string CD_URL = "cd/";
            public const string ASSET_BUNDLES = "AssetBundles";
            public const string RESOURCES = "Resources";

        }

        public static void InitProvider()
        {
            resourcesRoot_sil = AppSettings.ins.baseAppDataUrl + "/Resources/";
        }
        public static string GetBundleUrl(string name)
        {
            // Example: with bundleVersion "1.0.2" and a bundle named "ui", the URL is
            // bundleBaseUrl + "/102/" + platformName + "/ui".
            var path = AppSettings.ins.bundleBaseUrl + "/" + BundleResManager.bundleVersion.Replace(".", "") +  "/" + AlcConfig.platformName + "/" + name;
            if (Application.isEditor)
            {
                path = "http://localhost/AssetBundles/1020/StandAloneWindows64/" + name;
            }
            return path;

        }
        public static string GetResourcePath(FileResDm fileItem, string version)
        {

            var pathPart = fileItem.path;
            // FileResDm.path is appended as is under the dotless version folder. The string
            // overload below inserts a StreamingAssets folder instead.
            return AppSettings.ins.baseAppDataUrl + "/" + version.Replace(".", "") + "/" + pathPart;


        }
        public static string apiBaseUrl
        {
            get { return AppSettings.ins.apiBaseUrl; }
        }

        public static string GetResourcePath(string pathPart, string version)
        {
            return AppSettings.ins.baseAppDataUrl + "/" + version.Replace(".", "") + "/StreamingAssets/" + pathPart;
        }

        public static string GetVideoPath(string partialPath)
        {
            // The language segment is added here. AppSettings removes a trailing "/uz" or "/tr"
            // from baseVideoUrl, so it isn't doubled.
            return AppSettings.ins.baseVideoUrl + "/" + LangDm.ins.lang + "/" + partialPath;
        }

        public static string GetVersionCheckUrl()
        {
            return apiBaseUrl + "/update/CheckVersion";
        }

        public static string GetUserRegisterUrl()
        {
            return apiBaseUrl + "/lkk/register";
        }

        public static string GetProductKeyValidateUrl()
        {
            return apiBaseUrl + "/lkk/validateKey";
        }

        public static string GetDeskopPatchCheckUrl()
        {
            return apiBaseUrl + "/lkk/getPatchInfo";

        }

        public static string GetPrayerCountryDataUrl(int countryId)
        {
            // For country 5 this gives apiBaseUrl + "/nv/country/country_5.json".
            return $"{apiBaseUrl}/nv/country/country_{countryId}.json";
        }

        public static string GetPrayerTimeUrl()
        {
            return $"{apiBaseUrl}/Nv/MounthlyTime";
        }
    }

}
