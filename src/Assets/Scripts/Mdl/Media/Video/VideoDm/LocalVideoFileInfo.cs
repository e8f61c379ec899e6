/*
 * Maps each quality key of a size map to a disk path, persistentDataPath/lang/lmsName/<lowercased
 * quality folder>/videoName, and records whether each file exists. Construction creates the LMS
 * root directory and fills pathMap and existOnLocal; UpdateExistance later re-checks the same
 * paths. GetValidLocalPath and HasValidLocalPath pick a downloaded quality based on the DVD config
 * flag and the quality stored in the app cookie.
 */
using App.Dm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Video.VideoDm
{
    public class LocalVideoFileInfo
    {
        public string lmsName;
        public string videoName;
        string rootDir;
        /// <summary>
        /// Keyed by the same qualities as sizeMap; a true value means the file was found at the
        /// last check.
        /// </summary>
        public Dictionary<VideoQuality, bool> existOnLocal;
        Dictionary<VideoQuality, long> sizeMap;
        public Dictionary<VideoQuality, string> pathMap;

        /// <summary>
        /// Uses the current language string from LangDm as the language folder.
        /// </summary>
        public LocalVideoFileInfo(string lmsName, string videoName, Dictionary<VideoQuality, long> sizeMap) : this(lmsName, videoName, sizeMap, global::App.Dm.LangDm.ins.langSt)
        {
        }

        public LocalVideoFileInfo(string lmsName, string videoName, Dictionary<VideoQuality, long> sizeMap, string lang)
        {
            this.lmsName = lmsName;
            this.videoName = videoName;
            this.existOnLocal = new Dictionary<VideoQuality, bool>();
            this.sizeMap = sizeMap;
            this.pathMap = new Dictionary<VideoQuality, string>();
            // Example: lang "en" and lmsName "X" give persistentDataPath + "/en/X".
            rootDir = Application.persistentDataPath + "/" + lang + "/" + this.lmsName;
            SetResolutionInfo();
            if (!Directory.Exists(rootDir))
            {
                Directory.CreateDirectory(rootDir);
            }
            SetResolutionInfo();
        }

        protected void SetResolutionInfo()
        {
            foreach (KeyValuePair<VideoQuality, long> item in sizeMap)
            {
                // Throws KeyNotFoundException for a quality missing from
                // MimetoVideoResolitionDm.map.
                var folderName = MimetoVideoResolitionDm.map[item.Key].ToLower();
                string path = rootDir + "/" + folderName + "/" + videoName;
                if (File.Exists(path))
                {
                    this.existOnLocal[item.Key] = true;
                }
                else
                {
                    this.existOnLocal[item.Key] = false;
                }
                pathMap[item.Key] = path;
            }
        }

        public string GetValidLocalPath()
        {
            // Comparisons rely on the numeric order of VideoQuality values.
            int curetnQulitiyValue = (int)global::App.Dm.CookieHelper.appCookie.videoQuality;
            // In DVD mode the cookie's quality is ignored and the highest-valued quality on disk
            // wins; for example, with Low and High present it returns the High path.
            if (global::App.Dm.AlcConfig.isDVD)
            {
                var availItems = existOnLocal.Where(y => y.Value == true);
                // Where never yields null, so an empty result is caught by the Count check.
                if (availItems == null || availItems.Count() == 0)
                {
                    return null;
                }
                var maxVal = availItems.Select(x => (int)x.Key).Max();
                Debug.Log("max : " + maxVal);
                var quality = (VideoQuality)maxVal;
                return this.pathMap[quality];
            }
            else
            {
                // Returns the first existing entry, in dictionary enumeration order, whose quality
                // is at least the cookie's, which need not be the closest one; it returns null
                // when none matches.
                foreach (var item in this.existOnLocal)
                {
                    if (item.Value && (int)item.Key >= curetnQulitiyValue)
                    {
                        return this.pathMap[item.Key];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// In DVD mode any existing file is enough; otherwise the same threshold test as
        /// GetValidLocalPath applies.
        /// </summary>
        public bool HasValidLocalPath()
        {
            int curetnQulitiyValue = (int)global::App.Dm.CookieHelper.appCookie.videoQuality;
            if (global::App.Dm.AlcConfig.isDVD)
            {
                foreach (var item in this.existOnLocal)
                {
                    if (item.Value)
                    {
                        return true;
                    }
                }
            }
            foreach (var item in this.existOnLocal)
            {
                if (item.Value && (int)item.Key >= curetnQulitiyValue)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Assumes pathMap has a key for every sizeMap key, as SetResolutionInfo sets it up; a
        /// missing one throws KeyNotFoundException.
        /// </summary>
        public void UpdateExistance()
        {
            foreach (KeyValuePair<VideoQuality, long> item in sizeMap)
            {
                string path = this.pathMap[item.Key];

                this.existOnLocal[item.Key] = File.Exists(path);
            }
        }
    }
}
