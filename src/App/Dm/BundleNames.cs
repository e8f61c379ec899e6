/*
 * Central string constants for asset bundle names, plus Lcl, which builds a language-specific
 * bundle name.
 */
using UnityEngine;

namespace App.Dm
{
    public class BundleNames
    {
        /// <summary>
        /// Appends an underscore and the current language from LangDm.GetLang; e.g. Lcl(LMS_SHARED)
        /// with language uz gives lms_shared_uz.
        /// </summary>
        public static string Lcl(string bundleName) {
            var lcl = LangDm.GetLang();
            return bundleName+"_" + lcl.ToString();
        }
        public const string LMS_NAMAZ = "lms_namaz";
        public const string LMS_MENU_NAMAZ = "lms_menu_namaz";
        public const string MAP_BG_SOUNDS = "sound_bg_map";
        public const string MAP_HELP_SOUNS = "pc_sound_help_map_menu";
        public const string MENU_TOOLBAR = "menu_toolbar";
        public const string LMS_SHARED = "lms_shared";
        public const string MAP_BG_IMAGES = "map_bg_images";
        public const string MAP_F2U_SHEET = "map_f2u_sheet";
        public const string GAME_SHARED = "game_shared";
    }
}
