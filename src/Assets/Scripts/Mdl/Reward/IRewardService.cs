/*
 * Reward service: begins a session with scene data and ends it, adds coins by type with Skill and
 * Info shortcuts defaulting to one, and reads rewards per Lms name, for games, or overall.
 */
using App.EvneMex;
using RewardDm;

namespace Assets.Scripts.Mdl.Reward {
    internal interface IRewardService {

        void BeginSession(SceneResDm sceneDm);
        void EndSession();
        void ResetBufferEntity();

        void AddCoin(CoinType coinType, int count);
        void AddSkillCoin(int count = 1);
        void AddInfoCoin(int count = 1);

        RewardEntityGroup GetLmsReward(string lmsName);
        RewardEntityGroup GetGamesReward();
        RewardEntityGroup GetAllRewards();

    }
}
