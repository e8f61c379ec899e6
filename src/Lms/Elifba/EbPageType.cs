/*
 * Page kinds: Intro, Lecture, Example, Quiz, Award and Print.
 */
namespace Lms.Elifba {
    public enum EbPageType
    {
        Intro,
        Lecture,
        Example,
        Quiz,
        Award,
        Print
    }
}
