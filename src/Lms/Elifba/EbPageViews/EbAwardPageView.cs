/*
 * Award page view that takes no action when its page becomes ready.
 */
namespace Lms.Elifba.EbPageViews {
    public class EbAwardPageView : EbBaseDmPageView<EbAwardPageModel> {
        protected override void OnPageReady() {
            
        }
    }
}
