/*
 * Serializable coin type: Skill 2, Info 3; no member is zero.
 */
namespace RewardDm {
    [System.Serializable]
    public enum CoinType{
        Skill=2,Info=3
    }
}
