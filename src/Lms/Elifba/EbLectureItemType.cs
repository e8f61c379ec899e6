/*
 * Lecture item kind: Image 100 or Text 300.
 */
namespace Lms.Elifba {
    public enum EbLectureItemType
    {
        Image = 100,Text = 300
    }
}
