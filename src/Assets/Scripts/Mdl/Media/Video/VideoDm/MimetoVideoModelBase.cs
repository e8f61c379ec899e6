/*
 * Holds one video's source data and decides where to play it from. GetAvailblePath refreshes the
 * local file flags, then prefers a downloaded file, then in offline mode the server path flagged
 * for download, then YouTube when allowed, and otherwise the server path. GetServerPath rewrites
 * the quality segment of the defined URL to the cookie's quality. InitModel or a subclass
 * constructor must set sizeMap, localFileInfo and definedServerPath before other members run, and
 * SetResolutionInfo infers preferredQuality from the URL's folder segment.
 */
using App.Dm;
using Assets.Scripts.App.Dm.DirDm;
using Assets.Scripts.Mdl.Media.Video.Utils;
using Assets.Scripts.Mdl.Media.Video.VideoDm.MediaSourceDm;
using Assets.Scripts.Mdl.Reward;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Video.VideoDm
{
    public class MimetoVideoModelBase
    {
        /// <summary>
        /// Shared by all instances; while true, the YouTube branch cannot be taken whatever
        /// youtubePath holds.
        /// </summary>
        public static bool blockYoutube = true;

        /// <summary>
        /// Reset on each GetAvailblePath call; it becomes true only when offline mode returns the
        /// server path.
        /// </summary>
        public bool forceDownload { get; private set; } = false;
        public VideoSource vidSourceType { get; private set; }

        public string lmsName;
        public string folderName;
        public string youtubePath;
        public string definedServerPath;

        public LocalVideoFileInfo localFileInfo;
        public Dictionary<VideoQuality, long> sizeMap;

        public long duration;

        public string durationText;
        public VideoQuality preferredQuality;

        /// <summary>
        /// The forced-download server path also reports LocalDisc. Offline mode with an empty
        /// definedServerPath falls through to RemoteServer.
        /// </summary>
        public virtual string GetAvailblePath()
        {
            this.forceDownload = false;
            this.UpdateLocalFileExistanceFlag();
            if (this.localFileInfo.HasValidLocalPath())
            {
                this.vidSourceType = VideoSource.LocalDisc;
                return this.localFileInfo.GetValidLocalPath();
            }
            else
            {
                if (CookieHelper.appCookie.offlineVideoModeOn)
                {
                    if (!string.IsNullOrEmpty(this.definedServerPath))
                    {
                        forceDownload = true;
                        this.vidSourceType = VideoSource.LocalDisc;
                        return GetServerPath();
                    }
                }
                else if (!string.IsNullOrEmpty(youtubePath) && !blockYoutube)
                {
                    this.vidSourceType = VideoSource.Youtube;
                    return this.youtubePath;
                }
            }
            this.vidSourceType = VideoSource.RemoteServer;
            return this.GetServerPath();
        }

        /// <summary>
        /// Example: a path containing "RALLAREX4_480p" with preferred Normal and cookie High
        /// becomes one with "RALLAREX4_720p". Replace changes every occurrence of the segment text.
        /// </summary>
        public string GetServerPath()
        {
            string path = definedServerPath;

            var curerntQuality = CookieHelper.appCookie.videoQuality;
            if (curerntQuality != this.preferredQuality)
            {
                string requiredQualityText = MimetoVideoResolitionDm.map[curerntQuality];
                string preferredQualityText = MimetoVideoResolitionDm.map[this.preferredQuality];
                path = path.Replace(preferredQualityText, requiredQualityText);
            }
            return path;
        }

        /// <summary>
        /// Reads the second-to-last '/' segment, so ".../RALLAREX4_720p/file.mp4" yields High
        /// through a case-insensitive match against qualities in sizeMap. With no match, an error
        /// is logged and preferredQuality keeps its prior value; a path without any '/' throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected void SetResolutionInfo()
        {
            
            string[] serverUrlSegments = this.definedServerPath.Split('/');
            string name = serverUrlSegments[serverUrlSegments.Length - 2];
            bool found = false;
            string s = "";
            foreach (KeyValuePair<VideoQuality, long> item in sizeMap)
            {
                s = MimetoVideoResolitionDm.map[item.Key];
                if (name.ToLower() == s.ToLower())
                {
                    this.preferredQuality = item.Key;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                Debug.LogError(this.definedServerPath + " path de yanlis yada eksik resolition bilgisi var : " + s + "  c : " + sizeMap.Count);
            }
        }

        /// <summary>
        /// SetResolutionInfo comes last because it needs definedServerPath and sizeMap set.
        /// </summary>
        public void InitModel(LmsName _lmsName, string _partialUrl, Dictionary<VideoQuality, long> _sizeMap)
        {
            this.sizeMap = _sizeMap;
            string LmsNameStr = _lmsName.ToString();
            this.folderName = LmsNameStr;
            var fileInfo = new RallarexFileInfo(_partialUrl);
            this.localFileInfo = new LocalVideoFileInfo(_lmsName.ToString(), fileInfo.fullName, _sizeMap);
            this.definedServerPath = Assets.Scripts.App.Dm.DirDm.AlcUrlProvider.GetVideoPath(_partialUrl);
            this.SetResolutionInfo();
        }
        public void UpdateLocalFileExistanceFlag()
        {
            this.localFileInfo.UpdateExistance();
        }

        public virtual long GetTotalDuration()
        {
            return this.duration;
        }

        /// <summary>
        /// Reads the cached flags without refreshing them, unlike GetAvailblePath.
        /// </summary>
        public bool existOnLocal
        {
            get
            {
                return this.localFileInfo.HasValidLocalPath();
            }
        }

        /// <summary>
        /// Falls back to the first path entry when the cookie's quality is absent; an empty pathMap
        /// makes First throw InvalidOperationException.
        /// </summary>
        public string localPath
        {
            get
            {
                if (this.localFileInfo.pathMap.ContainsKey(CookieHelper.appCookie.videoQuality))
                {
                    return this.localFileInfo.pathMap[CookieHelper.appCookie.videoQuality];
                }
                else
                {
                    return this.localFileInfo.pathMap.First().Value;
                }
            }
        }

        /// <summary>
        /// Same fallback as localPath, but applied to sizeMap.
        /// </summary>
        public long size
        {
            get
            {
                if (this.sizeMap.ContainsKey(CookieHelper.appCookie.videoQuality))
                {
                    return this.sizeMap[CookieHelper.appCookie.videoQuality];
                }
                else
                {
                    return this.sizeMap.First().Value;
                }
            }
        }

        /// <summary>
        /// Builds a path without the language segment that LocalVideoFileInfo uses.
        /// </summary>
        public string GetLocalPath(string folderName, string fileName)
        {
            return Application.persistentDataPath + "/" + folderName + "/" + fileName;
        }

        public virtual void Destroy()
        {
            this.localFileInfo = null;
            this.sizeMap = null;
        }
    }
}
