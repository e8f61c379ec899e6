/*
 * Holds the string constant naming the knowladge sub-coin.
 */
namespace Assets.Scripts.Games.Common.GameModel{
    public class SubCoinNames{
        public const string KNOWLADGE = "knowladge";
    }
}
