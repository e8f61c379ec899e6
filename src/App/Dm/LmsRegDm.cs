/*
 * Serializable progress records for a lesson, its chapters and their content items, saved by
 * CGReg. Chapter and content records are found by name and created on first lookup, with content
 * built from scene data. Rewards are summed upward from content to chapter to lesson. Progress is
 * the share of filled chunks in each content item's progressChunks array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Dm {
	[Serializable]
	public class LmsCGBaseDm {
		public bool isNew;
		public bool isLocked;
		public bool isCompleted;
		public bool isReady;
		public float progress;

		public string name;
	}


	[Serializable]
	public class LmsChapterRegDm:LmsCGBaseDm {

		public List<LmsContentRegDm> contentList;

		public void InitFromModel(App.EvneMex.SceneGroupDm chapter) {
			// isNew is set true on every call; CGReg.SetInitialData sets it false straight after.
			isNew = true;
			var chapterParams = chapter.GetParams<App.EvneMex.LmsChapterParams>();
			if(chapterParams != null) {
				this.isLocked = chapterParams.locked;
			}

			// The content list is built from sceneList only when it is absent, so an existing list
			// is kept as it is.
			if(contentList == null) {
				contentList = new List<LmsContentRegDm>();

				if(chapter.sceneList != null) {
					foreach (var item in chapter.sceneList) {
						contentList.Add(new LmsContentRegDm(item));
					}
				}
			}


		}

		public LmsContentRegDm GetContentReg(string key) {
			if(contentList == null)
				contentList = new List<LmsContentRegDm>();

			LmsContentRegDm retVal = contentList.SingleOrDefault(x => x.name == key);
			if(retVal == null) {
				// A missing record is built from the current chapter in LmsDataService.ins; the
				// overload below takes the chapter as an argument instead.
				Lms.Dm.LmsContentNode dm = Assets.Scripts.Mdl.Lms.Services.LmsDataService.ins.currChapter.GetContentDm(key);
				if(dm == null) UnityEngine.Debug.LogError(key + " keyinde content bulunamadı !");
				retVal = new LmsContentRegDm(dm.sceneNode);
				contentList.Add(retVal);
			}
			return retVal;
		}

		public LmsContentRegDm GetContentReg(string key, global::Lms.Dm.LmsContentChapter chapter) {
			if(contentList == null)
				contentList = new List<LmsContentRegDm>();

			LmsContentRegDm retVal = contentList.SingleOrDefault(x => x.name == key);
			if(retVal == null) {
				Lms.Dm.LmsContentNode dm = chapter.GetContentDm(key);
				if(dm == null) UnityEngine.Debug.LogError(key + " keyinde content bulunamadı !");
				retVal = new LmsContentRegDm(dm.sceneNode);
				contentList.Add(retVal);
			}
			return retVal;
		}

		public RewardDm.RewardEntity GetRawardEntity() {
			RewardDm.RewardEntity retVal = new RewardDm.RewardEntity();

			if(contentList != null) {
				foreach (LmsContentRegDm item in contentList) {
					RewardDm.RewardEntity entity = item.GetRawardEntity();
					// Coins are merged per key through AddCoin and scores are added, giving totals
					// over all content items.
					foreach (var coin in entity.coins) {
						retVal.AddCoin(coin.Key, coin.Value);
					}

					retVal.score += entity.score;
				}
			}

			return retVal;
		}

		public float GetChunkProgress() {
			float retVal = 0;

			float achievedChunk = 0;
			float allChunks = 0;

			if(contentList != null) {
				foreach (LmsContentRegDm item in contentList) {
					// Counts chunks equal to 1 across all items: two items of 10 chunks with 3 and
					// 5 filled give 8/20 = 0.4.
					int achielevedChunkForItem = item.progressChunks.Where(x => x == 1).Count();
					achievedChunk += achielevedChunkForItem;
					allChunks += item.progressChunks.Count();
				}

				// With no chunks at all the result stays 0 instead of dividing by zero.
				if(allChunks != 0) {
					retVal = achievedChunk / allChunks;
				}
			}

			return retVal;
		}
	}

	[Serializable]
	public class LmsContentRegDm:LmsCGBaseDm {

		public LmsContentRegDm() { }

		public LmsContentRegDm(App.EvneMex.SceneResDm dm) {
			this.name = dm.key;
			this.isNew = true;
			this.isCompleted = false;
			lastTime = 0;
			if(dm.sceneParams != null) {
				this.isLocked = dm.sceneParams.GetBoolValue("locked", false);
				string durstion = dm.sceneParams.GetStringValue("duration");
				var d = Assets.Scripts.Common.Utils.UnitUtils.GetTimeFromPlayerTime(durstion);
			} else {
				this.isLocked = false;
			}

			// The chunk count defaults to 10 and can be set for each scene by the coin_info int
			// param.
			int chunkCount = 10;
			if(dm.sceneParams != null)
				chunkCount = dm.sceneParams.GetIntValue("coin_info", chunkCount);

			progressChunks = new int[chunkCount];
			for (int i = 0; i < chunkCount; i++) {
				progressChunks[i] = 0;
			}

			progress = 0;


		}

		public long lastTime;


		public float GetChunkProgress() {
			float retVal = 0;

			// The cast to float makes the division fractional: 3 of 10 filled gives 0.3.
			retVal = progressChunks.Where(x => x == 1).Count() / (float)progressChunks.Count();
			return retVal;
		}


		/// <summary>
		/// Created lazily in GetRawardEntity, so callers always get a non-null entity.
		/// BinaryFormatter still writes it even though it is private.
		/// </summary>
		private RewardDm.RewardEntity _rewardEntity;
		public int[] progressChunks;

		public RewardDm.RewardEntity GetRawardEntity() {
			if(_rewardEntity == null)
				_rewardEntity = new RewardDm.RewardEntity();

			return _rewardEntity;
		}

	}

	[Serializable]
	public class LmsRegDm {
		public LmsRegDm() {
			isNewLms = false;
		}

		public bool isNewLms;
		public string lastVisitedChapter;
		public string lastVisitedContent;

		public string lmsName;
		public List<LmsChapterRegDm> chapters;

		public int NewChapterCount() {
			if(chapters == null)
				return 0;
			return chapters.Where(x => x.isNew).Count();
		}


		public LmsChapterRegDm GetChapterDm(string chapterName) {
			// A missing chapter is created locked, not ready and new, then added to the list.
			if(chapters == null)
				chapters = new List<LmsChapterRegDm>();

			LmsChapterRegDm retVal = chapters.SingleOrDefault(c => c.name == chapterName);
			if(retVal == null) {
				retVal = new LmsChapterRegDm();
				retVal.isCompleted = false;
				retVal.isReady = false;
				retVal.isLocked = true;
				retVal.isNew = true;
				retVal.name = chapterName;
				retVal.progress = 0;
				chapters.Add(retVal);
			}


			return retVal;

		}

		public RewardDm.RewardEntity GetRawardEntity() {
			RewardDm.RewardEntity retVal = new RewardDm.RewardEntity();

			if(chapters != null) {
				foreach (LmsChapterRegDm item in chapters) {
					RewardDm.RewardEntity entity = item.GetRawardEntity();
					foreach (var coin in entity.coins) {
						retVal.AddCoin(coin.Key, coin.Value);
					}

					retVal.score += entity.score;
				}
			}

			return retVal;
		}

	}

	[Serializable]
	public class RegModelHolder {
		public RewardDm.RewardEntity commonReward;

		public string lastVisitedLmsName;
		public string lastVisitedGameName;

		public bool initialDataWritten;

	}
}
