/*
 * Builds a video model from an LMS content node's scene parameters: the url, youtube path, start
 * and end values, duration text, and one size per quality under a "size_<quality>" key. From the
 * url it derives the server path, the preferred quality taken from that path by the base
 * SetResolutionInfo, and a LocalVideoFileInfo keyed by LMS name and lowercased file name.
 * GetTotalDuration computes its value once and caches it.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.App.Dm.DirDm;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Mdl.Media.Video.Utils;
using Assets.Scripts.Mdl.Media.Video.VideoDm.MediaSourceDm;
using Assets.Scripts.Mdl.Reward;
using Lms.Dm;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Video.VideoDm
{
    public class MIMETOVideoModel : MimetoVideoModelBase
    {
        public long startTime;
        public long endTime;
        /// <summary>
        /// -1 marks the duration as not yet computed.
        /// </summary>
        private long _totalDuration = -1;
        public LmsContentNode lmsContent;

        public MIMETOVideoModel(LmsContentNode lmsContent, LmsName lmsName)
        {
            this.lmsContent = lmsContent;
            SceneResDm sceneDm = lmsContent.sceneNode;
            string lmsNameStr = lmsName.ToString();
            this.folderName = lmsNameStr;
            SceneParams videoParams = sceneDm.sceneParams;

            // Without scene params only lmsContent and folderName are set; sizeMap, server path
            // and localFileInfo stay unset for the base members.
            if (videoParams != null)
            {
                this.sizeMap = new Dictionary<VideoQuality, long>();
                string urlText = videoParams.GetStringValue("url");
                this.youtubePath = videoParams.GetStringValue("youtube");
                this.startTime = videoParams.GetLongValue("start");
                this.endTime = videoParams.GetLongValue("end");
                foreach (KeyValuePair<VideoQuality, string> item in MimetoVideoResolitionDm.map)
                {
                    var key = "size_" + item.Key.ToString().ToLower();
                    this.sizeMap[item.Key] = videoParams.GetLongValue(key);
                }
                this.durationText = videoParams.GetValue("duration");

                // Only logs an empty url; construction continues with it.
                if (string.IsNullOrEmpty(urlText))
                {
                    Debug.LogError("url path null  : " + sceneDm.key);
                }
                RallarexFileInfo fileInfo = new RallarexFileInfo(urlText);
                string filename = fileInfo.fullName;
                filename = filename.ToLowerInvariant();

                this.definedServerPath = Assets.Scripts.App.Dm.DirDm.AlcUrlProvider.GetVideoPath(urlText);

                // Must run after definedServerPath is assigned, because it splits that path to
                // find the quality.
                SetResolutionInfo();
                this.localFileInfo = new LocalVideoFileInfo(lmsName.ToString(), filename, this.sizeMap);
            }
        }

        public override long GetTotalDuration()
        {
            // Example: start 30 and end 90 give 60. With no positive end, the duration text is
            // parsed as player time and truncated to whole seconds.
            if (this._totalDuration == -1)
            {
                if (endTime > 0)
                {
                    _totalDuration = endTime - startTime;
                }
                else
                {
                    TimeSpan span = UnitUtils.GetTimeFromPlayerTime(durationText);
                    _totalDuration = (long)span.TotalSeconds;
                }
            }
            return _totalDuration;
        }
        /// <summary>
        /// The base clears localFileInfo and sizeMap first, then the content reference is dropped.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            lmsContent = null;
        }
    }
}
