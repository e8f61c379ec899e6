/*
 * Video model for one namaz content node; it keeps a reference to that node alongside the
 * video-model behaviour it inherits.
 */
using Assets.Scripts.Mdl.Media.Video.VideoDm;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazModel {
    public class NamazBunchVideoModel : MimetoVideoModelBase {
        NamazLmsContentNode namazLmsContentNode;
        public NamazBunchVideoModel(NamazLmsContentNode namazLmsContentNode) {
            this.namazLmsContentNode = namazLmsContentNode;
        }
    }
}
