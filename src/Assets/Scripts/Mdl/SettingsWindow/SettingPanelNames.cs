/*
 * Panel name constants; each value must equal a vm name from the JSON and the matching sub-panel
 * GameObject name.
 */
namespace Assets.Scripts.Mdl.SettingsWindow
{
    public class SettingPanelNames
    {
        public const string BUY_PRODUCT = "buy_product";
        public const string LANG_SELECTION = "lang_selection";
        public const string LICANSE_SETTINGS = "licanse_settings";
        public const string VIDEO_DOWNLOAD = "video_download_panel";
        public const string CONTENT_DOWNLOADS = "content_downloads";
        /// <summary>
        /// The identifier uses a dotted capital İ, so references must spell it the same way.
        /// </summary>
        public const string CONTENT_SETTİNGS = "content_settings";
        public const string BUNDLE_DOWNLOAD_SETTINGS = "bundle_download_panel";
        public const string PATCH_DOWNLOAD_PANEL = "patch_download_panel";
    }
}
