/*
 * Holds process-wide static configuration flags and sets them from the running platform.
 * InitConfig must run before the flags are relied on. It sets isInit, recomputes isPc, maps the
 * platform to a build-target name stored in platformName, resets the bundle-loading flags and
 * picks the desktop UI for standalone players and the Windows editor. Its last step is
 * AlcUrlProvider.InitProvider, so the URL provider starts only after these values are set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.Dm
{
    public class AlcConfig
    {
        public static bool isInit { get; private set; } = false;
        public static bool USE_DESKOP_UI { get; private set; }
        public static bool isDVD { get; private set; } = false;
        /// <summary>
        /// Evaluated once at type initialization; InitConfig later overwrites it using its own list
        /// of platforms.
        /// </summary>
        public static bool isPc = Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer;
        public static string platformName { get; private set; }
        public static BuildSettings buildSettings;
        public static bool BUNLE_LOAD_ACTIVE = true;

        public static bool FORCE_ADB_LOAD = false;
        internal static bool CHECK_NEW_VERSION = true;

        /// <summary>
        /// True only for Android and iOS players; editors and standalone builds return false.
        /// </summary>
        public static bool IsMobile()
        {
            var plat= Application.platform;
            if (plat == RuntimePlatform.Android || plat == RuntimePlatform.IPhonePlayer)
            {
                return true;
            }
            return false;
        }
        public static void InitConfig()
        {
            isInit = true;
            var plat = Application.platform;
            if (plat == RuntimePlatform.WindowsPlayer || plat == RuntimePlatform.WindowsEditor || plat == RuntimePlatform.OSXPlayer)
            {
                isPc = true;
            }
            else
            {
                isPc = false;
                isDVD = false;
            }
            // Platforms missing from this map, such as Linux players, leave platformName
            // unchanged. On a first call it is still null, which triggers the warning below.
            var pfms = new Dictionary<RuntimePlatform, string>();
            pfms.Add(RuntimePlatform.Android, "Android");
            pfms.Add(RuntimePlatform.IPhonePlayer, "iOS");
            pfms.Add(RuntimePlatform.WindowsPlayer, "StandaloneWindows64");
            pfms.Add(RuntimePlatform.WindowsEditor, "StandaloneWindows64");
            pfms.Add(RuntimePlatform.OSXEditor, "StandaloneOSX");
            pfms.Add(RuntimePlatform.OSXPlayer, "StandaloneOSX");
            string plfromName = "";
            var f = pfms.TryGetValue(plat, out plfromName);
            if (f)
            {
                platformName = plfromName;
            }
            if (platformName == null)
            {
                Debug.LogWarning("platformname  hata !!!! ");
            }
            // Both loading flags go back to their defaults on every call, replacing any earlier
            // assignment.
            BUNLE_LOAD_ACTIVE = true;
            FORCE_ADB_LOAD = false;

            // LinuxPlayer gets the desktop UI here even though the map above gives it no
            // platformName.
            switch (plat)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.OSXPlayer:
                    USE_DESKOP_UI = true;
                    break;
                default:
                    USE_DESKOP_UI = false;
                    break;
            }
            Assets.Scripts.App.Dm.DirDm.AlcUrlProvider.InitProvider();
        }
    }
}
