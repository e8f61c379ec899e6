/*
 * String keys for stored preference entries. Each value is the stored key name, so changing a
 * string changes which saved entry gets read.
 */
namespace App.Dm {
	public class PrefKeys {
		public const string BaseAppDataUrl = "BaseAppDataUrl";
		public const string BaseVideoUrl = "BaseVideoUrl";
		public const string BundleBaseUrl = "BundleBaseUrl";

		public const string ActiveUserName = "activeUserName";
		public const string ActiveUserId = "activeUserId";

		public const string key_ref_id = "key_ref_id";
		public const string db_key = "db_key";

		public const string Last_update_check_day = "last_update_check_day";
		public const string ubq_ir = "ubq_ir";

		public const string multiLangSupported = "multiLangSupported";
		public const string app_lang_key = "app_lang_key";
		public const string nv_selected_region = "nv_selected_region";
	}
}
