/*
 * Every coin goes to three places: the session buffer, the common reward kept in CGReg's data, and
 * the current game's record when one is set. Score goes only to the buffer, and the game's
 * maxScore is raised to follow it. Reward views found through SceneMediator's component manager
 * are refreshed from the buffer. BeginSession and EndSession each replace the buffer, and
 * EndSession saves CGReg's records first.
 */
using System.Linq;
using App.Core;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.Reward.RewardViews;
using RewardDm;

namespace Assets.Scripts.Mdl.Reward
{
    /// <summary>
    /// Counts the coins and score of the current scene session in a buffer. Each coin is also added
    /// to the user's common reward and to the current game's record at once, and the game's best
    /// score follows the buffer's, so a round restarted with a fresh buffer loses nothing; at the end
    /// of a session the records are saved.
    /// </summary>
    public class RewardService : IRewardService, ISingletion
    {
        public static RewardService ins;

        public RewardEntity buffer { get; private set; }

        public RewardEntity commontEntity
        {
            // The common reward is created on first read and stored back in CGReg's data, so
            // callers never get null and later adds build on the same entity.
            get
            {
                var holder = CGReg.ins.dm;
                if (holder.commonReward == null)
                    holder.commonReward = new RewardEntity();
                return holder.commonReward;
            }
        }

        public void Initialize()
        {
            ins = this;
            buffer = new RewardEntity();
        }

        public void Destroy()
        {
            buffer = null;
            ins = null;
        }

        public void BeginSession(SceneResDm sceneDm)
        {
            ResetBufferEntity();
        }

        public void EndSession()
        {
            // Coins and best score were written into the records as they came in, so this save is
            // what persists the session; the buffer itself is never saved and is simply replaced.
            var gameReg = CGReg.ins.currentGameReg;
            if (gameReg != null)
                CGReg.ins.SaveData(gameReg, gameReg.gameName);
            CGReg.ins.SaveData();
            ResetBufferEntity();
        }

        public void ResetBufferEntity()
        {
            buffer = new RewardEntity();
        }

        /// <summary>
        /// Views get the whole buffer at once here, while AddCoin updates them one field at a time.
        /// </summary>
        public void InitRewardViews()
        {
            foreach (var view in RewardViews())
                view.UpdateFields(buffer, null);
        }

        /// <summary>
        /// When no game is current, the ?. skips the game record but the buffer and common reward
        /// still count. Views show the buffer's total, so two AddCoin(Skill, 1) calls show 2 under
        /// the Skill coin's name.
        /// </summary>
        public void AddCoin(CoinType coinType, int count)
        {
            buffer.AddCoin(coinType, count);
            commontEntity.AddCoin(coinType, count);
            CGReg.ins.currentGameReg?.rewardEntity.AddCoin(coinType, count);
            foreach (var view in RewardViews())
                view.UpdateField(coinType.Name(), buffer.GetCointCount(coinType));
        }

        public void AddSkillCoin(int count = 1)
        {
            AddCoin(CoinType.Skill, count);
        }

        public void AddInfoCoin(int count = 1)
        {
            AddCoin(CoinType.Info, count);
        }

        /// <summary>
        /// maxScore only ever rises: if the buffer reaches 120 against a maxScore of 100, it
        /// becomes 120, and a later round with a fresh buffer at 50 leaves it at 120.
        /// </summary>
        public void AddScore(long score)
        {
            buffer.AddScore(score);
            var gameReg = CGReg.ins.currentGameReg;
            if (gameReg != null && buffer.score > gameReg.rewardEntity.maxScore)
                gameReg.rewardEntity.maxScore = buffer.score;
        }

        public GameScoreVM CreateGameScoreVM()
        {
            return new GameScoreVM
            {
                gameName = CGReg.ins.currentGameReg?.gameName,
                score = buffer.score,
                rewardEntity = buffer,
                totalRewardEntity = commontEntity
            };
        }

        public RewardEntityGroup GetLmsReward(string lmsName)
        {
            var group = new RewardEntityGroup();
            group.entityList.Add(CGReg.ins.GetLmsReg(lmsName).GetRawardEntity());
            return group;
        }

        public RewardEntityGroup GetGamesReward()
        {
            var group = new RewardEntityGroup();
            foreach (var gameGroup in ResManager.ins.dm.sceneTree.GetAllGameGroups())
                group.entityList.Add(CGReg.ins.GetGameReg(gameGroup.name).GetRawardEntity());
            return group;
        }

        /// <summary>
        /// The games' entities come first, then each LMS group's entity, in the order the scene
        /// tree returns them.
        /// </summary>
        public RewardEntityGroup GetAllRewards()
        {
            var group = GetGamesReward();
            foreach (var lmsGroup in ResManager.ins.dm.sceneTree.GetAllLmsGroups())
                group.entityList.AddRange(GetLmsReward(lmsGroup.name).entityList);
            return group;
        }

        /// <summary>
        /// With no SceneMediator or component manager, an empty array is returned, so the view
        /// loops do nothing.
        /// </summary>
        private static IRewardView[] RewardViews()
        {
            var compManager = SceneMediator.ins?.sceneCompManager;
            return compManager == null ? new IRewardView[0] : compManager.GetComps<IRewardView>().ToArray();
        }
    }
}
