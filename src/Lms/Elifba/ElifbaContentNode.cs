/*
 * Gives an Elifba content node its video model, the intro page's video model taken from the parent
 * lesson. The model is cached in _videoModel, so later calls skip the lookup.
 */
using Lms.Dm;
using Assets.Scripts.Mdl.Media.Video.VideoDm;

namespace Lms.Elifba
{
    public class ElifbaContentNode : LmsContentNode
    {
        public ElifbaContentNode(App.EvneMex.SceneResDm dm) : base(dm) { }
        
        public override MimetoVideoModelBase GetMimetoVideModel()
        {
            if (_videoModel == null)
            {
                EbLessonModel eb = parent as EbLessonModel;
                EbIntroPageModel introPage = eb.GetPageModel<EbIntroPageModel>();
                _videoModel = introPage.videoModel;
            }
            
            return _videoModel;
        }
    }
}
