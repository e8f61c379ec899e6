/*
 * Lecture item view: order, click event, sound name, select and deselect actions, and size update.
 */
namespace Lms.Elifba {
    public interface IEbLectureItemView
    {
        int GetOrder();
        McTextEvent clickEvent { get; }
        string GetSoundName();

        void SelectAction();
        void DeSelectAction();
        void UpdateSize();
    }
}
