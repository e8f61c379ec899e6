/*
 * Receives play and pause actions from the navigation UI.
 */
namespace Lms.Elifba {
    public interface IEbNavUIListenerView
    {
        void UIPlayAction();
        void UIPauseAction();
    }
}
