/*
 * Lesson type: Elifba or Tecvid.
 */
namespace Lms.Elifba {
    public enum EbLessonType{
        Elifba,
        Tecvid
    }
}
