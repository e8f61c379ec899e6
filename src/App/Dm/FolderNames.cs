/*
 * Holds folder name constants and builds resource paths by joining parts with a forward slash. The
 * persistent text paths put files under persistentDataPath/StreamingAssets/<folder>, and the rs
 * XML path adds a folder for each language.
 */
namespace App.Dm {

	public class FolderNames {
		public const string XML = "Xml";
		public const string Data = "Data";
		public const string Assets = "Assets";
		public const string Bundles = "Bundles";
		public const string BundleInfo = "bundleInfo";
		public const string Resources = "Resources";
		public const string DeskopOnly = "DeskopOnly";
		public const string MobileOnly = "MobileOnly";
		public const string LOCALE = "Locale";
		public const string JSON = "Json";
		public const string Prefabs = "Prefabs";
		public const string Panels = "Panels";
		public const string Games = "games";
		public const string GAMES_DATA = "games_data";
		public const string LMS = "Lms";
		public const string LMS_DATA = "lms_data";
		public const string UI = "Ui";
		public const string StandaloneWindows64 = "StandaloneWindows64";
		public const string PlatformSpecific = "PlatformSpecific";
		public const string ALC_STREAMING_ASSETS = "StreamingAssets";
		public const string PostBuildStreamingAssets = "PostBuildStreamingAssets";
		public const string NV = "nv";
	}

	public class Paths {
		public const string DS = "/";

		/// <summary>
		/// Unlike Path.Combine, these overloads always use "/" and join the parts as given, so a
		/// part that ends in a slash gives "//".
		/// </summary>
		public static string CombinePath(string rootFolder, string parentFolder, string folder0, string folder1, string file) {
			return rootFolder + DS + parentFolder + DS + folder0 + DS + folder1 + DS + file;
		}

		public static string CombinePath(string rootFolder, string parentFolder, string folder, string file) {
			return rootFolder + DS + parentFolder + DS + folder + DS + file;
		}

		public static string CombinePath(string parentFolder, string folder, string file) {
			return parentFolder + DS + folder + DS + file;
		}

		public static string CombinePath(string folder, string file) {
			return folder + DS + file;
		}


		public static string GetResourcesXmlPath(string name) {
			// Built from Application.dataPath, for example dataPath/Resources/Xml/name.
			return CombinePath(UnityEngine.Application.dataPath, FolderNames.Resources, FolderNames.XML, name);
		}

		public static string GetRsPersistentResXmlPath(string name) {
			// "tr" is the fallback language when LangDm.ins is not set. Otherwise the current
			// lang's ToString is used, giving a folder such as rs_tr.
			string langName = "tr";
			if(LangDm.ins != null) {
				langName = LangDm.ins.lang.ToString();
			}
			// With five parts this gives persistentDataPath/Resources/Xml/rs_<lang>/name.
			return CombinePath(UnityEngine.Application.persistentDataPath, FolderNames.Resources, FolderNames.XML, "rs" + "_" + langName, name);
		}

		public static string GetPersistentResXmlPath(string name) {
			return GetPersistanceTextResPath(name, FolderNames.XML);
		}

		public static string GetPersistanceTextResPath(string name, string folderName) {
			// StreamingAssets/Xml/file1
			string path = CombinePath(UnityEngine.Application.persistentDataPath, FolderNames.ALC_STREAMING_ASSETS, folderName, name);
			// A name with no dot gets a .dat extension: for "file1" in Xml this gives
			// persistentDataPath/StreamingAssets/Xml/file1.dat.
			if(!name.Contains(".")) {
				path += ".dat";
			}

			return path;
		}

		public static string GetLocalePath(string name) {
			//streamingassets/locale/fileName(name.stringTable)
			return GetPersistanceTextResPath(name, FolderNames.LOCALE);
		}

		public static string GetNotifierPrefabPath(string prefabName) {
			// These return relative prefab paths with no root and no extension.
			return "Prefabs/Notifier/" + prefabName;
		}

		public static string GetPrefabPath(string prefabName) {
			return "Prefabs/" + prefabName;
		}

		public static string GetLmsUIPrefabPath(string prefabName) {
			return "Prefabs/Lms/Ui/" + prefabName;
		}
	}
}
