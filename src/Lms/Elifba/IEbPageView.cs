/*
 * Page transition hooks, before and after each hide and each show.
 */
namespace Lms.Elifba {
    public interface IEbPageView
    {
        void WillHideTransitionBegin();
        void DidHideTranSitionEnd();
        void WillShowTransitionBegin();
        void DidShowTranSitionEnd();
    }
}
