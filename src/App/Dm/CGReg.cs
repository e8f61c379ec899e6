/*
 * Loads and saves per-user registration records for lessons and games as BinaryFormatter files in
 * a regs folder inside the active AlcCookies user folder. Initialize takes the RegModelHolder from
 * AlcCookies.ins, so that store must be set up with the holder registered first. On the first run
 * it also writes a record for each group GetAllLmsGroups returns. WillLmsStart and WillGameStart
 * cache a current record, and WillLmsExit and WillGameExit write it back and clear it. GetLmsReg
 * and GetGameReg return the cached object when the name matches; otherwise they load it from disk,
 * or create and save a new one.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using App.EvneMex;
using App.Core;
using UnityEngine;

namespace App.Dm {
	//Course Game Regs
	public class CGReg:ISingletion {
		public const string FOLDER_NAME = "regs";

		string rootPath;

		public RegModelHolder dm;

		public static CGReg ins;

		public LmsRegDm currentLmsReg{get;private set;}
		public GameRegDm currentGameReg {get;private set;}

		public CGReg() { }

		public CGReg(RegModelHolder dm,string userId) {
			this.dm = dm;
			// Initialize replaces this path through UpdateRootPath, which builds it from the
			// AlcCookies folder.
			rootPath = Path.Combine(Application.persistentDataPath, AlcCookies.FOLDER_NAME,userId, FOLDER_NAME);
		}

		public void Initialize() {
			ins = this;
			dm = AlcCookies.ins.GetData<RegModelHolder>();
			UpdateRootPath();
			// The flag lives in the holder and is saved through AlcCookies, so the initial pass
			// runs once per user.
			if(!dm.initialDataWritten) {
				SetInitialData();
			}
		}

		public void OnUserChanged() {
			Initialize();
		}

		public void UpdateRootPath() {
			rootPath = Path.Combine(AlcCookies.ins.GetFolderPath(), FOLDER_NAME);
			if(!Directory.Exists(rootPath)) {
				Directory.CreateDirectory(rootPath);
			}
		}


		private void SetInitialData() {
			foreach (SceneGroupDm lmsDm in ResManager.ins.dm.sceneTree.GetAllLmsGroups()) {
				LmsRegDm regLms = GetLmsReg(lmsDm.name);

				// The chapter list is reset before rebuilding, so chapters come only from the
				// scene tree, and each one ends up marked not new.
				regLms.chapters = new List<LmsChapterRegDm>();
				if(lmsDm.childGroups != null) {
					foreach (SceneGroupDm chapterDm in lmsDm.childGroups) {

						LmsChapterRegDm chapterRegDm = regLms.GetChapterDm(chapterDm.name);
						chapterRegDm.InitFromModel(chapterDm);
						chapterRegDm.isNew = false;

					}
				}
				SaveData(regLms, lmsDm.name);
			}

			dm.initialDataWritten = true;
			SaveData();
		}

		public void SaveData() {
			AlcCookies.ins.SaveData(dm);
		}

		public void OnLmsStarted(string lmsName) {
		}

		public void OnLmsChapterStarted(string chapterName) {
		}


		/// <summary>
		/// Reads and deletes on failure the same way as AlcCookies.DeserializeByPath, but relative
		/// to rootPath.
		/// </summary>
		public T GetSavedData<T>(string name) {
		
			string path = Path.Combine(rootPath, name+".dat");
			if(!File.Exists(path)){
				return default(T);
			}

			T retVal = default(T);
			try {
				using(var stream = File.Open(path,FileMode.Open)) {
					var binaryFormatter = new BinaryFormatter();
					if(stream.CanSeek) {
						stream.Seek(0,SeekOrigin.Begin);
					}
					retVal = (T)binaryFormatter.Deserialize(stream);
				}
			} catch(System.Exception e) {
				Debug.LogWarning(e.Message + "cgreg cookie deserializede hata olustu");
				try {
					File.Delete(path);
				} catch(System.Exception e1) {
					Debug.LogWarning(e1.Message + " err:43434523");
				}
			}
			return retVal;
		}

		public void WillLmsStart(string lmsName) {
			currentLmsReg = GetLmsReg(lmsName);
		}


		public void WillGameStart(string gameName) {
			currentGameReg = GetGameReg(gameName);
		}

		public void WillGameExit() {
			if(currentGameReg != null) {
				SaveData(currentGameReg, currentGameReg.gameName);
				currentGameReg = null;
			}
		}
		public void SaveData<T>(T instance, string key) {
			var path = Path.Combine(rootPath, key+".dat");
			try {
				using(var stream = File.Create(path)) {
					BinaryFormatter serializer = new BinaryFormatter();
					serializer.Serialize(stream, instance);
				}
			} catch(System.Exception e) {
				Debug.LogWarning(e.Message + " serialize hatası olustu");
			}
		}


		public LmsRegDm GetLmsReg(string lmsName) {
			// Unlike GetGameReg, this does not make a loaded or created record current;
			// WillLmsStart does that.
			if(currentLmsReg != null && currentLmsReg.lmsName == lmsName) {
				return currentLmsReg;
			}

			LmsRegDm reg = null;
			reg = GetSavedData<LmsRegDm>(lmsName);
			if(reg == null) {
				reg = new LmsRegDm();

				SceneGroupDm dm = ResManager.ins.dm.sceneTree.GetGroupDm(lmsName);
				reg.lmsName = dm.name;

				SaveData(reg, lmsName);
			}

			return reg;
		}



		public GameRegDm GetGameReg(string gameName) {
			if(currentGameReg != null && currentGameReg.gameName == gameName) {
				return currentGameReg;
			}
			GameRegDm reg = null;
			reg = GetSavedData<GameRegDm>(gameName);

			if(reg == null) {
				reg = new GameRegDm();
				reg.diff = 1;
				reg.rewardEntity = new RewardDm.RewardEntity();
				SceneGroupDm dm = ResManager.ins.dm.sceneTree.GetGroupDm(gameName);
				reg.gameName = dm.name;
				SaveData(reg, gameName);
			}

			// CheckParams fills in a null level list and null reward entities, so callers can use
			// them on loaded records as well as new ones.
			reg.CheckParams();

			currentGameReg = reg;
			return reg;
		}

		public void WillLmsExit() {
			if(currentLmsReg != null) {
				SaveData(currentLmsReg, currentLmsReg.lmsName);
				currentLmsReg = null;
			}
		}

		public void Destroy() {
			if(dm != null) {
				dm = null;
			}
			currentGameReg = null;
			currentLmsReg = null;
			ins = null;
		}
	}
}
