/*
 * Holds one piece of lesson content tied to a scene, with a title, an accessible flag and a video
 * model made on demand. The title comes from the scene's own parameters, falling back to the
 * parent group's title and then to the group's title parameter. The owning chapter has to be set
 * through SetParent before the video model or the progress record is requested, because both read
 * the parent.
 */
using System;
using System.Collections.Generic;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Mdl.Media.Video.VideoDm;

namespace Lms.Dm
{
    public class LmsContentNode
    {
        string id;

        public string title;

        public string type;

        protected MimetoVideoModelBase _videoModel;

        public LmsContentChapter parent;
        public bool showAdsBeforeStart;

        public LmsContentNode(SceneResDm sceneNode)
        {
            this.sceneNode = sceneNode;

            sceneNode.GetSceneType();

            var _title = sceneNode.sceneParams.TryGetVal("title");
            // _accessible is only ever set to true here; otherwise it stays null until
            // SetAccessible is called.
            if (sceneNode.sceneParams.TryGetBoolVal("accessible",false))
            {
                _accessible = true;
            }
            
            if (_title == null)
            {
                _title = sceneNode.parent.title;
                if (string.IsNullOrEmpty(_title))
                {
                    sceneNode.parent.groupParams.dic.TryGetValue("title", out _title);
                }
            }

            title = _title;
        }


        /// <summary>
        /// Null means unset; chapters count it as not accessible.
        /// </summary>
        private bool? _accessible;

        public bool? accessible => _accessible;

        public void SetAccessible(bool val)
        {
            _accessible = val;
        }

        private LmsContentRegDm _contentRegDm;

        /// <summary>
        /// Fetched once from the parent chapter's record by screen key, then reused until Destroy.
        /// </summary>
        public LmsContentRegDm contentRegDm
        {
            get
            {
                if (_contentRegDm == null)
                {
                    _contentRegDm = parent.chapterRegDm.GetContentReg(GetScreenKey(), parent);
                }

                return _contentRegDm;
            }
        }

        public SceneResDm sceneNode { get; private set; }
        public int index { get; internal set; }

        /// <summary>
        /// Leaves sceneNode null; the factory builds nodes from XML through this constructor.
        /// </summary>
        public LmsContentNode()
        {
        }


        /// <summary>
        /// Created on the first call from this node and the parent's lmsName, then reused until
        /// Destroy.
        /// </summary>
        public virtual MimetoVideoModelBase GetMimetoVideModel()
        {
            if (_videoModel == null)
            {
                _videoModel = new MIMETOVideoModel(this, parent.lmsName);
            }

            return _videoModel;
        }

        internal void SetParent(LmsContentChapter lmsContentChapter)
        {
            parent = lmsContentChapter;
        }

        public virtual List<MimetoVideoModelBase> GetMimetoVideoModelList()
        {
            var res = new List<MimetoVideoModelBase>();
            res.Add(GetMimetoVideModel());
            return res;
        }

        public virtual string GetScreenName()
        {
            return sceneNode.name;
        }

        public virtual string GetScreenKey()
        {
            return sceneNode.key;
        }

        internal void Destroy()
        {
            sceneNode = null;
            parent = null;
            if (_videoModel != null)
            {
                _videoModel.Destroy();
                _videoModel = null;
            }

            _contentRegDm = null;
        }

        /// <summary>
        /// Reads the info_coin scene parameter, with 10 as the default both when the key is absent
        /// and when there are no scene parameters.
        /// </summary>
        internal int GetMaxGainInfoCoinCount()
        {
            if (sceneNode.sceneParams != null)
            {
                return sceneNode.sceneParams.GetIntValue("info_coin", 10);
            }

            return 10;
        }

        /// <summary>
        /// Returns an empty string when the model is null, which the base GetMimetoVideModel never
        /// produces.
        /// </summary>
        public string GetTotalDurationText()
        {
            var model = GetMimetoVideModel();
            if (model == null)
            {
                return "";
            }

            return TimeSpan.FromSeconds(model.GetTotalDuration()).ToPlayerString();
        }
    }
}
