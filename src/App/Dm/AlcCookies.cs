/*
 * Keeps a per-user set of named model objects in memory and stores each one as a BinaryFormatter
 * file named after its key, inside a user folder under the persistent data path. RegisterModel
 * puts a default in the dictionary, then swaps in the saved copy if one reads back, or otherwise
 * writes the default to disk. SaveData and SaveAll look entries up by the value's runtime type, so
 * they expect one registered model per type. Initialize or SetAlcCookieRef sets the static ins
 * reference, and Destroy clears it along with the dictionary.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using App.Core;

namespace App.Dm {
	public class AlcCookies:ISingletion {
		public static string FOLDER_NAME {
			get { return Path.Combine("data0", "users"); }
		}

		Dictionary<string, object> dic;
		string folderPath;

		public string userId {get;private set;}
		public static AlcCookies ins {get;private set;}

		public AlcCookies(string userId) {
			this.userId = userId;
			dic = new Dictionary<string, object>();
			// The folder is created here so that later File.Create calls into folderPath do not
			// throw for a missing directory.
			folderPath = Path.Combine(UnityEngine.Application.persistentDataPath, FOLDER_NAME, userId);


			if(!Directory.Exists(folderPath)) {
				Directory.CreateDirectory(folderPath);
			}
		}

		public static void SetAlcCookieRef(AlcCookies insRef) {
			AlcCookies.ins = insRef;
		}

		public T GetSavedData<T>(string name) {
			string path = Path.Combine(folderPath, name+".dat");
			return DeserializeByPath<T>(path);
		}

		/// <summary>
		/// Returns default(T) when the file is missing or cannot be read. A file that throws while
		/// deserializing is deleted, so the next RegisterModel writes its default again.
		/// </summary>
		public static T DeserializeByPath<T>(string path) {
			T retVal = default(T);
			if(!File.Exists(path)) {
				return retVal;
			}

			try {
				using(var stream = File.Open(path, FileMode.Open)) {
					var binaryFormatter = new BinaryFormatter();
					if(stream.CanSeek) {
						stream.Seek(0, SeekOrigin.Begin);
					}
					retVal = (T)binaryFormatter.Deserialize(stream);
				}
			} catch(System.Exception e) {
				UnityEngine.Debug.LogWarning(e.Message + "alccookie deserializede hata olustu");
				try {
					File.Delete(path);
				} catch(System.Exception e1) {
					UnityEngine.Debug.LogWarning(e1.Message + " err:43434523");
				}
			}


			return retVal;
		}

		public T GetData<T>(string key) {
			return (T)dic[key];
		}

		public T GetData<T>() {
			// Matches the exact runtime type, not subclasses. With no match, SingleOrDefault
			// yields a default pair whose null Value casts to null for a reference T.
			return (T)dic.SingleOrDefault(x => x.Value.GetType() == typeof(T)).Value;
		}

		public void SaveData<T>(T instance) {

			// The entry is chosen by type rather than by key. Its key names the file, and the
			// stored value, not the argument, is what gets written.
			var e = dic.SingleOrDefault(x => x.Value.GetType().IsInstanceOfType(instance));
			string path =Path.Combine(folderPath, e.Key+".dat");

			SerializeByPath(e.Value, path);
		}

		public static void SerializeByPath<T>(T instance, string path) {
			try {
				using(var stream = File.Create(path)) {
					BinaryFormatter serializer = new BinaryFormatter();
					serializer.Serialize(stream, instance);
				}
			} catch(System.Exception e) {
				UnityEngine.Debug.LogWarning(e.Message + " serialize hatası olustu");
			}
		}

		public T RegisterModel<T>(string name, T defaultInstance) {
			dic[name] = defaultInstance;
			T savedInst = GetSavedData<T>(name);
			if(savedInst != null) {
				dic[name] = savedInst;
				return savedInst;
			} else {
				// SaveData finds the entry by type, so the default just stored under name is the
				// one written.
				SaveData(defaultInstance);
			}

			return defaultInstance;
		}
		public void SaveAll() {
			foreach (var item in dic) {
				SaveData(item.Value);
			}
		}

		public void Initialize() {
			ins = this;
		}

		public string GetFolderPath() {

			return folderPath;
		}

		public void Destroy() {
			ins = null;
			dic = null;
		}


	}
	[System.Serializable]
	public class AppCookieDm {
		public int lastLoginDay;

		public bool offlineVideoModeOn;
		public Assets.Scripts.Mdl.Media.Video.VideoDm.VideoQuality videoQuality;
		public bool gameSfxOn;
		public bool gameBGMOn;
		public bool musicBoxAutoStartOn;
		public bool autoPlayVideo;
		public bool repeatSingleVideo;
		public string userId;
		public float videoVolume;

		public bool coloringBookFreeModeOn;
		public string lastVisitedEbLesson;
		public string lastVisitedTcLesson;
	}
}
