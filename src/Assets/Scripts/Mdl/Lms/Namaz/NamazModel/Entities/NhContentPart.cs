/*
 * Data holders for namaz video parts read from XML. NhContentPart keeps a part's id, paths, raw
 * duration text, per-quality size map and source node, and builds its video model lazily.
 * NhTimeLineHolder groups NhTimelineNode cues and is joined to a part by matching id.
 * NhContentPartVm pairs a part with a title and an index.
 */
using System.Collections.Generic;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using XmlNode = System.Xml.XmlNode;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazModel.Entities {
    public class NhContentPart {

        public string id;
        public string source;
        public string youtubeUrl;
        public NhTimeLineHolder timeline;
        /// <summary>
        /// Kept as the raw XML text and only parsed when the video model is first built.
        /// </summary>
        public string duration;
        public Dictionary<VideoQuality, long>  sizeMap;
        private MimetoVideoModelBase _videoModel;
        public XmlNode nod;

        public NhContentPart(XmlNode nod) {
            this.nod = nod;
        }

        public MimetoVideoModelBase GetVideoModel() {
            if (_videoModel == null) {
                // The model is built once and cached in the field. The parsed time's TotalSeconds
                // is cast to long, dropping fractions, so 125.9 seconds becomes 125.
                var _videoModel = new NamazPartVideoModel(source,youtubeUrl,sizeMap);
                var time = UnitUtils.GetTimeFromPlayerTime(duration);
                _videoModel.duration = (long)time.TotalSeconds;
                this._videoModel = _videoModel;
            }

            return _videoModel;
        }
    }

    public class NhContentPartVm {
        public NhContentPart model;
        public string title;
        public int index;
    }

    public class NhTimeLineHolder {
        public string id;
        public bool isPart;
        public bool isThumbs;
        public List<NhTimelineNode> nodeList;
    }

    public class NhTimelineNode {
        public float endTime;
        public float startTime;
        public string imgName;
        public string title;
    }
}
