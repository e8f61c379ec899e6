/*
 * Serializable progress records for a game and its levels, saved by CGReg. A game keeps a
 * difficulty, a reward entity and a list of level records that are found by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Dm {
	[Serializable]
	public class GameLevelRegDm {
		public int index;
		public bool isNewLevel;
		public bool completed;
		public bool locked;

		public RewardDm.RewardEntity rewardEntity;
		public static GameLevelRegDm CreateNew(int index) {
			var retVal = new GameLevelRegDm();
			retVal.index = index;
			retVal.isNewLevel = true;
			retVal.completed = false;
			// New levels start locked and marked new; unlocking is left to callers.
			retVal.locked = true;
			retVal.rewardEntity = new RewardDm.RewardEntity();

			return retVal;
		}
	}

	[Serializable]
	public class GameRegDm {
		public string gameName;
		public bool isNewGame;

		public int diff;
		public RewardDm.RewardEntity rewardEntity;

		public List<GameLevelRegDm> levelRegList;
		public RewardDm.RewardEntity GetRawardEntity() {
			return rewardEntity;
		}

		public void CheckParams() {
			if(levelRegList == null) {
				levelRegList = new List<GameLevelRegDm>();
			} else {
				foreach(var item in levelRegList) {
					if(item.rewardEntity == null)
						item.rewardEntity = new RewardDm.RewardEntity();
				}
			}

			if(rewardEntity == null)
				rewardEntity = new RewardDm.RewardEntity();
		}

		internal GameLevelRegDm GetLevelReg(int index) {
			// A missing level is created and stored on first request, so a second call with the
			// same index returns the same object. CheckParams must have run first so that
			// levelRegList is not null.
			GameLevelRegDm reg = levelRegList.SingleOrDefault(x => x.index ==  index);
			if(reg == null) {
				reg = GameLevelRegDm.CreateNew(index);
				levelRegList.Add(reg);
			}

			return reg;
		}
	}
}
