/*
 * Builds AlcCookies stores for a user and registers four models in each: app settings, user
 * profile, the registration holder and an NvCookie, each loaded from disk when a saved copy
 * exists. The app and NvCookie models are also held in static fields, so every Create call
 * replaces them; GetAllCookies saves and restores those fields around each Create it makes for
 * another user. Users are found by listing the folders under AlcCookies.FOLDER_NAME, and each
 * folder name is taken as a user id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.App.Dm.Cookies;
using Assets.Scripts.Common.Utils;
using UnityEngine;

namespace App.Dm {
	public class CookieHelper {
		public static AppCookieDm appCookie;
		public static Assets.Scripts.Mdl.PrayerTimes.Dm.NvCookie nvCookie;

		public static AlcCookies CreateNew() {
			// A random 12-character id becomes the new user's folder name.
			string userId = StringUtils.MakeRandomString(12);

			return Create(userId);
		}



		public static AlcCookies Create() {
			string userId = AlcPlayerPrefs.activeUserId;

			return Create(userId);

		}


		public static AlcCookies Create(string userId) {
			string userName = "Alim Çocuk";
			if(LangDm.ins != null) {
				userName = LangDm.ins.Lcl("alim_cocuk", userName);
			} else {
				userName = "Olim Bola";
			}
			AlcCookies alcCookies = new AlcCookies(userId);

			// These defaults apply only when no saved AppCookie file is found for the user.
			AppCookieDm appCookieDm = new AppCookieDm() {
				lastLoginDay = -1,
				offlineVideoModeOn = false,
				autoPlayVideo = true,
				repeatSingleVideo = false,
				gameBGMOn = true,
				gameSfxOn = true,
				musicBoxAutoStartOn = true,
				videoVolume = 1,
				videoQuality = Assets.Scripts.Mdl.Media.Video.VideoDm.VideoQuality.High,
				coloringBookFreeModeOn = true

			};
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				appCookieDm.videoQuality = Assets.Scripts.Mdl.Media.Video.VideoDm.VideoQuality.Normal;
			}
			if(AlcPreInitializer.UzTargetted) {
				appCookieDm.offlineVideoModeOn = true;
			}

			appCookie = alcCookies.RegisterModel<AppCookieDm>("AppCookie", appCookieDm);

			UserCookieDm userCookieDm = new UserCookieDm() {
				userId = userId,
				userName = userName,
				selectedCharacter = UserCharacter.boy,
			};

			alcCookies.RegisterModel<UserCookieDm>("UserCookie", userCookieDm);
			alcCookies.RegisterModel<App.Dm.RegModelHolder>("RegModelHolder", new App.Dm.RegModelHolder() { commonReward = new global::RewardDm.RewardEntity() });

			var nv = Assets.Scripts.Mdl.PrayerTimes.Dm.NvCookieHelper.CreateDefault();
			nvCookie = alcCookies.RegisterModel<Assets.Scripts.Mdl.PrayerTimes.Dm.NvCookie>("NvCookie", nv);

			return alcCookies;
		}

		public static List<string> GetAllCokkieId() {
			List<string> idList = new List<string>();
			string userIdInPrefs = AlcPlayerPrefs.activeUserId;
			var folders = System.IO.Directory.GetDirectories(UnityEngine.Application.persistentDataPath + "/" + App.Dm.AlcCookies.FOLDER_NAME);
			// The current store's id goes first. Other folders are added by name unless they match
			// the id in player prefs, so the active store and the prefs id are expected to be the
			// same user.
			idList.Add(App.Dm.AlcCookies.ins.userId);
			foreach (var item in folders) {
				AlcFileInfo info = new AlcFileInfo(item);
				string id = info.name;
				if(id != userIdInPrefs)
					idList.Add(id);
			}
			return idList;
		}

		public static List<AlcCookies> GetAllCookies() {
			string userIdInPrefs = AlcPlayerPrefs.activeUserId;
			var folders = System.IO.Directory.GetDirectories(UnityEngine.Application.persistentDataPath + "/" + App.Dm.AlcCookies.FOLDER_NAME);
			List<AlcCookies> cookies = new List<AlcCookies>();
			cookies.Add(AlcCookies.ins);
			foreach (var item in folders) {
				AlcFileInfo info = new AlcFileInfo(item);
				string id = info.name;
				if(id != userIdInPrefs) {
					// Create overwrites the static appCookie and nvCookie with the other user's
					// data, so the active user's values are kept and put back.
					var activeAppCookie = appCookie;
					var activeNvCookie = nvCookie;
					var cookie = Create(id);
					appCookie = activeAppCookie;
					nvCookie = activeNvCookie;
					cookies.Add(cookie);
				}
			}
			return cookies;
		}

		public static void Delete(string userId) {
			// Targets the same per-user folder AlcCookies builds, which also holds CGReg's regs
			// folder.
			FileIOUtils.DeleteDirectory(UnityEngine.Application.persistentDataPath + "/" + App.Dm.AlcCookies.FOLDER_NAME + "/" + userId);
		}
	}

	[System.Serializable]
	public class UserCookieDm {
		public string userName;
		public string userId;

		public UserCharacter selectedCharacter;
	}
}
