/*
 * Models the sure/dua content as three chapter sets plus a flat playback order chosen by a
 * persisted play mode. The mode is read from PlayerPrefs at construction and written back by
 * SetPlayMode, and each of these rebuilds the linear scene list. Next and previous screens step
 * through that list and wrap around at both ends. Two small data classes for categories and
 * entities sit alongside.
 */
using System;
using System.Collections.Generic;
using App.EvneMex;
using App.Dm;
using Lms.Dm;
using UnityEngine;

namespace Assets.Scripts.Mdl.Lms.sureDua.SureDuaModel
{
	public class SureDuaContentTree : LmsContentTree
	{
		public List<LmsContentChapter> sureler;
		public List<LmsContentChapter> dualar;
		public List<LmsContentChapter> asirler;

		public SureDuaPlayMode playMode { get; private set; }

		public SureDuaContentTree(LmsName lmsName) : base(lmsName)
		{
			// These empty lists are replaced right away by the set lookups below.
			sureler = new List<LmsContentChapter>();
			dualar = new List<LmsContentChapter>();
			asirler = new List<LmsContentChapter>();

			sureler = GetChaptersBySetName("sureler");
			dualar = GetChaptersBySetName("dualar");
			asirler = GetChaptersBySetName("asirler");

			// When no preference is stored, the mode defaults to the enum value 1.
			playMode = (SureDuaPlayMode) PlayerPrefs.GetInt("sureDuaPlayMode",1);
			UpdateLinearList();
		}

		private List<SceneResDm> linearSceneList;

		/// <summary>
		/// QuranMeal adds each chapter's content 0 and then content 1, Meal adds only content 1,
		/// and any other mode adds only content 0. A chapter therefore needs two content entries
		/// for the first two modes.
		/// </summary>
		void UpdateLinearList()
		{
			linearSceneList = new List<SceneResDm>();
			if (playMode==SureDuaPlayMode.QuranMeal) {
				foreach (var cpt in chapters) {
					linearSceneList.Add(cpt.contentList[0].sceneNode);
					linearSceneList.Add(cpt.contentList[1].sceneNode);
				}
			}
			else if (playMode == SureDuaPlayMode.Meal) {
				foreach (var cpt in chapters) {
					linearSceneList.Add(cpt.contentList[1].sceneNode);
				}
			}
			else {
				foreach (var cpt in chapters) {
					linearSceneList.Add(cpt.contentList[0].sceneNode);
				}
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			sureler = null;
			dualar = null;
			asirler = null;
			linearSceneList = null;
		}

		public void SetPlayMode(SureDuaPlayMode playMode)
		{
			this.playMode = playMode;
			PlayerPrefs.SetInt("sureDuaPlayMode", (int) playMode);
			UpdateLinearList();
		}

		public override SceneResDm GetNextScreenDm(SceneResDm sceneDm)
		{
			// A scene that is not in the list gives index -1, so the next screen is entry 0. The
			// last entry also wraps around to entry 0.
			var currIndex = linearSceneList.IndexOf(sceneDm);
			var target = currIndex + 1;
			if (target < linearSceneList.Count) {
				return linearSceneList[target];
			}

			return linearSceneList[0];
		}

		public override SceneResDm GetPrevScreenDm(SceneResDm sceneDm)
		{
			// A missing scene gives -1 - 1 = -2, which fails the check, so it maps to the last
			// entry just like the first entry does.
			var currIndex = linearSceneList.IndexOf(sceneDm);
			var target = currIndex - 1;
			if (target > -1) {
				return linearSceneList[target];
			}

			return linearSceneList[linearSceneList.Count - 1];
		}
	}

	public class SureDuaCatDm
	{
		public string key;
		public string label;
		public List<SureDuaEntityDm> entityList;

		public SureDuaCatDm(string key)
		{
			this.key = key;
			entityList = new List<SureDuaEntityDm>();
		}
	}

	public class SureDuaEntityDm
	{
		public string key;
		public string label;
	}
}
