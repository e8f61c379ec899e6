/*
 * Video counterpart of the bundle downloader that keeps a list-item model and a video model. Its
 * Start coroutine yields one frame and ends without setting _isDone, so isDone reads false.
 */
using Assets.Scripts.Common.Log;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Assets.Scripts.Mdl.Media.Video;
using VideoDm = Assets.Scripts.Mdl.Media.Video.VideoDm;
using UnityEngine;

namespace Assets.Scripts.Mdl.RallarexDownload
{
    public class RallarexSingleVideoDownloader: RallarexDownloadableContent
    {
        bool _isDone;

        public override bool isDone
        {
            get { return _isDone; }
        }

        VideoDownloadListItemModel viewModel;
        VideoDm.MimetoVideoModelBase videoModel;

        public RallarexSingleVideoDownloader()
        {
        }
        
        
        public override System.Collections.IEnumerator Start()
        {
            yield return null;
        }
    }
}
