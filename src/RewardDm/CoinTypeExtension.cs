/*
 * Extension methods on CoinType. Ratio maps Skill to 0.05, Info to 0.1 and every other value to
 * 0.01. Name returns the enum's name text.
 */
namespace RewardDm
{
    public static class CoinTypeExtension
    {
        public static float Ratio(this CoinType coin)
        {
            switch (coin)
            {
                case CoinType.Skill:
                    return 0.05f;
                case CoinType.Info:
                    return 0.1f;
                default:
                    return 0.01f;
            }
        }

        public static string Name(this CoinType coin)
        {
            // For a value with no named member, ToString returns the number instead of a name.
            return coin.ToString();
        }
    }
}
