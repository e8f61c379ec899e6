/*
 * Pairs one parsed question with its current state in play.
 */
namespace Assets.Scripts.Games.BlgiYarismasi
{
    public class BYGQuizItem
    {
        public BilgiYarismasiEntity entity;
        public QuizItemState state;
    }
}
