/*
 * Reward view node: refresh from a new and old entity, or set one named field's count.
 */
using Assets.Scripts.App.Comp.SceneComp;
using RewardDm;

namespace Assets.Scripts.Mdl.Reward.RewardViews {
    internal interface IRewardView : IViewNode
    {
        void UpdateFields(RewardEntity newEntity, RewardEntity oldEntity);
        void UpdateField(string fieldName,int count);
    }
}
