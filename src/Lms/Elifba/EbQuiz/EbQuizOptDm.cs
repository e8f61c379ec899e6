/*
 * One quiz option: image name, trText, arText and index.
 */
namespace Lms.Elifba.EbQuiz {
    public struct EbQuizOptDm{
        public string imgName;
        public string trText;
        public string arText;
        public int index;
    }
}
