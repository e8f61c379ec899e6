/*
 * Wraps a scene group as a chapter holding one content node per scene, in list order, each told
 * its chapter and its position index. A current-content cursor moves through the list with
 * PopContentNode and ShiftContentNode, or jumps by key through GetContentDm, and EndOfChapter and
 * BeginningOfChapter read that cursor. Video figures for the chapter (duration, total and
 * downloaded size, download state) are all summed over GetUniqVideoNodes, which keeps one node per
 * distinct server path and caches the result. The chapter's progress record is fetched lazily, and
 * Destroy releases the nodes and every cached reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using UnityEngine;

namespace Lms.Dm
{
    public class LmsContentChapter
    {
        public SceneGroupDm groupDm;
        public List<LmsContentNode> contentList;
        /// <summary>
        /// Filled once by GetUniqVideoNodes; later changes to contentList are not seen until
        /// Destroy clears it.
        /// </summary>
        protected List<LmsContentNode> _uniqVideoContentList;
        public int index;
        /// <summary>
        /// Loaded lazily by the chapterRegDm property.
        /// </summary>
        private LmsChapterRegDm _chapterRegDm;
        public AccessibleMode accessibleMode;
        public LmsName lmsName;

        public LmsContentChapter(SceneGroupDm _groupDm,LmsName _lmsName)
        {
            lmsName = _lmsName;
            groupDm = _groupDm;
            contentList = new List<LmsContentNode>();
            var control = 0;
            if (_groupDm.sceneList == null || _groupDm.sceneList.Count == 0)
            {
                Debug.LogError(_groupDm.name + " : bos dizi hatası ");
            }
            foreach (var item in _groupDm.sceneList)
            {
                var contentNode = CreateContentNode(item);
                contentNode.SetParent(this);
                contentList.Add(contentNode);
                // The cursor methods find the next or previous node from this index, so it has to
                // equal the node's list position.
                contentNode.index = control;
                control++;
            }
        }

        public string Name => groupDm.name;

        public LmsContentNode currContent { get; private set; }


        /// <summary>
        /// Fetched from the current lms registry by chapter name on first use; if the lookup gives
        /// null, it is tried again on the next access.
        /// </summary>
        public LmsChapterRegDm chapterRegDm
        {
            get
            {
                if (_chapterRegDm == null)
                {
                    _chapterRegDm = CGReg.ins.currentLmsReg.GetChapterDm(Name);
                }

                return _chapterRegDm;
            }
        }


        public void SetCurrentContent(LmsContentNode _currContent)
        {
            currContent = _currContent;
        }

        /// <summary>
        /// Adds the duration of each distinct video's model, so a video shared by several nodes
        /// counts once.
        /// </summary>
        public virtual long GetTotalVideoDuration()
        {
            var lis = GetUniqVideoNodes();
            long res = 0;
            foreach (var item in lis)
            {
                var val = item.GetMimetoVideModel().GetTotalDuration();
                res += val;
            }

            return res;
        }

        public virtual string GetTotalDurationText()
        {
            return TimeSpan.FromSeconds(GetTotalVideoDuration()).ToPlayerString();
        }

        /// <summary>
        /// True when every distinct video has a valid local file, and also true when the chapter
        /// has no video nodes.
        /// </summary>
        public virtual bool IsAllContentDownloaded()
        {
            var lis = GetUniqVideoNodes();
            foreach (var item in lis)
            {
                var localFileInfo = item.GetMimetoVideModel().localFileInfo;
                if (!localFileInfo.HasValidLocalPath())
                {
                    return false;
                }
            }

            return true;
        }

        public virtual long GetTotalVideoSize()
        {
            var lis = GetUniqVideoNodes();
            long res = 0;
            foreach (var item in lis)
            {
                var model = item.GetMimetoVideModel();
                var val = model.size;
                res += val;
            }

            return res;
        }

        /// <summary>
        /// Counts nodes whose accessible flag is exactly true; null counts as not accessible.
        /// Example: 2 of 5 gives SemiBlocked, 0 of 5 gives Blocked, and an empty chapter gives
        /// Accessible because 0 equals the count.
        /// </summary>
        public void InitAccessibleInfo()
        {
            var val = 0;
            foreach (var lmsContentNode in contentList)
            {
                if (lmsContentNode.accessible == true)
                {
                    val++;
                }
            }

            if (val == contentList.Count)
            {
                accessibleMode = AccessibleMode.Accessible;
                return;
            }

            if (val == 0)
            {
                accessibleMode = AccessibleMode.Blocked;
            }
            else
            {
                accessibleMode = AccessibleMode.SemiBlocked;
            }
        }


        public virtual long GetDownloadedVideoSize()
        {
            var lis = GetUniqVideoNodes();
            long res = 0;
            foreach (var item in lis)
            {
                var model = item.GetMimetoVideModel();
                if (model.localFileInfo.HasValidLocalPath())
                {
                    var val = model.size;
                    res += val;
                }
            }

            return res;
        }

        /// <summary>
        /// Same filtering as GetUniqVideoNodes, but returns the models and is recomputed on every
        /// call. Nodes whose model is null are skipped, and the first node for a given server path
        /// wins.
        /// </summary>
        public virtual List<MimetoVideoModelBase> GetUniqVideoModels()
        {
            var lis = contentList.Where(x => x.sceneNode.GetSceneType() == SceneType.LmsContentVideo).ToList();
            var res = new List<MimetoVideoModelBase>();
            var urlList = new List<String>();
            lis.ForEach((nod) =>
            {
                var mod = nod.GetMimetoVideModel();
                if (mod != null)
                {
                    var url = mod.definedServerPath;
                    if (!urlList.Contains(url))
                    {
                        urlList.Add(url);
                        res.Add(mod);
                    }
                }
            });
            return res;
        }

        /// <summary>
        /// Keeps video nodes whose model is not null and drops any whose definedServerPath was
        /// already seen. Example: paths a, b, a keep the first two nodes.
        /// </summary>
        public virtual List<LmsContentNode> GetUniqVideoNodes()
        {
            if (_uniqVideoContentList == null)
            {
                var lis = contentList.Where(x => x.sceneNode.GetSceneType() == SceneType.LmsContentVideo).ToList();
                var res = new List<LmsContentNode>();
                var urlList = new List<String>();
                lis.ForEach((nod) =>
                {
                    var mod = nod.GetMimetoVideModel();
                    if (mod != null)
                    {
                        var url = mod.definedServerPath;
                        if (!urlList.Contains(url))
                        {
                            urlList.Add(url);
                            res.Add(nod);
                        }
                    }
                });
                _uniqVideoContentList = res;
            }

            return _uniqVideoContentList;
        }

        internal void ResetChapter()
        {
            currContent = null;
        }

        /// <summary>
        /// Advances the cursor one step. With no current content the index starts at -1, so the
        /// first call returns node 0. Past the last node it returns null and leaves the cursor
        /// where it was.
        /// </summary>
        public LmsContentNode PopContentNode()
        {
            var index = -1;
            if (currContent != null)
            {
                index = currContent.index;
            }

            index++;
            if (index >= contentList.Count())
            {
                return null;
            }

            var content = contentList[index];
            SetCurrentContent(content);
            return content;
        }

        public int GetMaxGainInfoCoinCount()
        {
            var res = 0;
            if (contentList!=null)
            {
                foreach (var item in contentList)
                {
                    var val = item.GetMaxGainInfoCoinCount();
                    res += val;
                }
            }
            return res;
        }

        public LmsChapterParams ChapterParams()
        {
            return groupDm.GetParams<LmsChapterParams>();
        }

        /// <summary>
        /// Steps the cursor back one. From node 0, or with no current content (-1 becomes -2), it
        /// returns null without moving.
        /// </summary>
        public LmsContentNode ShiftContentNode()
        {
            var index = -1;
            if (currContent != null)
            {
                index = currContent.index;
            }

            index--;

            if (index < 0)
            {
                return null;
            }

            var content = contentList[index];
            SetCurrentContent(content);
            return content;
        }

        /// <summary>
        /// Expects currContent to be set; true when the cursor is on the last node.
        /// </summary>
        public bool EndOfChapter()
        {
            if (contentList.Count() <= currContent.index + 1)
                return true;
            return false;
        }

        /// <summary>
        /// Expects currContent to be set; true only on node 0.
        /// </summary>
        public bool BeginningOfChapter()
        {
            if (currContent.index < 1)
            {
                return true;
            }

            return false;
        }

        public LmsContentNode GetContentDm(SceneResDm resDm)
        {
            return GetContentDm(resDm.key);
        }

        /// <summary>
        /// Moves the cursor to the found node, or to null when no node has the key.
        /// </summary>
        public LmsContentNode GetContentDm(string contentKey)
        {
            var res = FindContentDm(contentKey);
            SetCurrentContent(res);
            return res;
        }

        /// <summary>
        /// SingleOrDefault throws when more than one node shares the key.
        /// </summary>
        public LmsContentNode FindContentDm(string contentKey)
        {
            return contentList.SingleOrDefault(x => x.GetScreenKey() == contentKey);
        }
        
        

        public bool IsFullOrSemiAccessible()
        {
            if (accessibleMode == AccessibleMode.Accessible || accessibleMode == AccessibleMode.SemiBlocked)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Overridable so a subclass chapter can supply its own node type for each scene.
        /// </summary>
        public virtual LmsContentNode CreateContentNode(SceneResDm sceneDm)
        {
            return new LmsContentNode(sceneDm);
        }

        /// <summary>
        /// Each of the three figures goes through the cached distinct-video list.
        /// </summary>
        public virtual VideoFileInfo GetVideoFileInfo()
        {
            var res = new VideoFileInfo
            {
                duration = GetTotalVideoDuration(),
                downloadedSize = GetDownloadedVideoSize(),
                totalSize = GetTotalVideoSize()
            };
            return res;
        }

        /// <summary>
        /// Destroys each node before dropping the list, then clears every cached reference.
        /// </summary>
        public virtual void Destroy()
        {
            groupDm = null;
            foreach (var item in contentList)
            {
                item.Destroy();
            }

            contentList = null;
            groupDm = null;
            _uniqVideoContentList = null;
            currContent = null;
            _chapterRegDm = null;
        }
    }
}
