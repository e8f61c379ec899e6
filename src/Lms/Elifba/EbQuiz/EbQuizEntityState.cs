/*
 * Quiz entity state: passive or active, correct or wrong, or empty.
 */
namespace Lms.Elifba.EbQuiz{
    public enum EbQuizEntityState
    {
        Passive,
        Active,

        Correct,
        Wrong,

        Empty
    }
}
