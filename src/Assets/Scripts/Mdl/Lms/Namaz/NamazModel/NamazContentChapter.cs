/*
 * Chapter of namaz lessons that reports download state, sizes and durations for its video nodes.
 * Only nodes whose scene type is LmsContentVideo count. They are filtered from the base content
 * list on first use and cached in _contentList until Destroy clears it. A node has either a list
 * of parts, each with its own video model, or a single video model of its own, and every sum walks
 * both shapes the same way. GetVideoFileInfo combines the three sums, and GetUniqVideoModels
 * returns each distinct video once, keyed by its server path.
 */
using System.Collections.Generic;
using System.Linq;
using Lms.Dm;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel;
using Assets.Scripts.Mdl.Lms.Namaz.NamazModel.Entities;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer;

namespace Assets.Scripts.Mdl.Lms.Namaz.NamazModel {
    public class NamazContentChapter : LmsContentChapter {
        public NamazContentChapter(SceneGroupDm _groupDm, LmsName _lmsName) : base(_groupDm, _lmsName) {
            
        }
        /// <summary>
        /// Cache behind nhVidList; it stays null until the first read and is reset by Destroy so
        /// the content list is filtered again.
        /// </summary>
        private List<NamazLmsContentNode> _contentList;        
        /// <summary>
        /// Makes each content node a NamazLmsContentNode; the casts in nhVidList and
        /// GetUniqVideoModels rely on nodes being of this type.
        /// </summary>
        public override LmsContentNode CreateContentNode(SceneResDm sceneDm) {
            return new NamazLmsContentNode(sceneDm);
        }

        /// <summary>
        /// Sums the size of every video already on the device, checking each part's model for a
        /// node with parts and the node's own model otherwise. Example: parts of 10 and 20 with
        /// only the first local gives 10.
        /// </summary>
        private System.Int64 NhGetDownloadedVideoSize()
        {
            var videoList = this.nhVidList;
            var size = 0l;
            foreach (var val in videoList)
            {
                if (val.hasContentParts)
                {
                    foreach (var part in val.partList)
                    {
                        var videoModelBase = part.model.GetVideoModel();
                        if (videoModelBase.existOnLocal)
                            size += videoModelBase.size;
                    }
                }
                else
                {
                    var videoModelBase = val.GetMimetoVideModel();
                    if (videoModelBase.existOnLocal)
                        size += videoModelBase.size;
                }
            }
            return size;
        }

        /// <summary>
        /// Same walk as NhGetDownloadedVideoSize but adds every size whether or not it is local,
        /// giving the full size of the chapter's videos.
        /// </summary>
        private System.Int64 NhGetTotalVideoSize()
        {
            var videoList = this.nhVidList;
            var size = 0l;
            foreach (var val in videoList)
            {
                if (val.hasContentParts)
                {
                    foreach (var part in val.partList)
                    {
                        var videoModelBase = part.model.GetVideoModel();
                        size += videoModelBase.size;
                    }
                }
                else
                {
                    var videoModelBase = val.GetMimetoVideModel();
                    size += videoModelBase.size;
                }
            }
            return size;
        }

        /// <summary>
        /// Adds GetTotalDuration of every part or single model; the running variable is named size
        /// but holds a total duration in the models' own units.
        /// </summary>
        private System.Int64 NhGetTotalVideoDuration()
        {
            var videoList = this.nhVidList;
            var size = 0l;
            foreach (var val in videoList)
            {
                if (val.hasContentParts)
                {
                    foreach (var part in val.partList)
                    {
                        var videoModelBase = part.model.GetVideoModel();
                        size += videoModelBase.GetTotalDuration();
                    }
                }
                else
                {
                    var videoModelBase = val.GetMimetoVideModel();
                    size += videoModelBase.GetTotalDuration();
                }
            }
            return size;
        }

        public override long GetDownloadedVideoSize() {
            return NhGetDownloadedVideoSize();
        }

        /// <summary>
        /// Returns false at the first video, part or single, that is not on the device; an empty
        /// list returns true because the loops never run.
        /// </summary>
        public override bool IsAllContentDownloaded() {
            foreach (var val in this.nhVidList) {
                if (val.hasContentParts) {
                    foreach (var part in val.partList) {
                        if (!part.model.GetVideoModel().existOnLocal) {
                            return false;
                        }
                    }
                }
                else {
                    if (!val.GetMimetoVideModel().existOnLocal) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Filters contentList to video scenes on first access and caches the result, so later
        /// changes to contentList are not seen until Destroy resets the cache.
        /// </summary>
        private List<NamazLmsContentNode> nhVidList => _contentList ?? (_contentList = contentList.Where((x) => x.sceneNode.GetSceneType() == SceneType.LmsContentVideo).ToList().Cast<NamazLmsContentNode>().ToList());

        public override VideoFileInfo GetVideoFileInfo() {
            return new VideoFileInfo {
                downloadedSize = NhGetDownloadedVideoSize(),
                totalSize = NhGetTotalVideoSize(),
                duration = NhGetTotalVideoDuration(),
            };
        }

        /// <summary>
        /// Unlike nhVidList, this filters contentList again on every call. Models keep first-seen
        /// order and are deduplicated by definedServerPath, so if two parts use the same path only
        /// the first model is returned; null models are skipped.
        /// </summary>
        public override List<MimetoVideoModelBase> GetUniqVideoModels() {
            var nodeList = contentList.Where((x) => x.sceneNode.GetSceneType() == SceneType.LmsContentVideo).ToList();
            var res = new List<MimetoVideoModelBase>();
            var urlList = new List<string>();
            nodeList.ForEach(nod => {
                var contentNode = nod as NamazLmsContentNode;
                if (contentNode.hasContentParts) {
                    foreach (var part in contentNode.partList) {
                        MimetoVideoModelBase model = part.model.GetVideoModel();
                        if (model != null) {
                            string url = model.definedServerPath;
                            if (!urlList.Contains(url)) {
                                urlList.Add(url);
                                res.Add(model);
                            }
                        }
                    }
                }
                else {
                    var model = nod.GetMimetoVideModel();
                    if (model != null) {
                        string url = model.definedServerPath;
                        if (!urlList.Contains(url)) {
                            urlList.Add(url);
                            res.Add(model);
                        }
                    }
                }
            });
            return res;
        }

        /// <summary>
        /// Clears the cache after the base teardown so the next read of nhVidList filters
        /// contentList again.
        /// </summary>
        public override void Destroy() {
            base.Destroy();
            _contentList = null;
        }
    }
}
