/*
 * Deletes files on disk for every quality path in a LocalVideoFileInfo: either each path's ".bk"
 * sibling or the video files themselves. Delete errors are swallowed per file, so one failure does
 * not stop the remaining qualities.
 */
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Mdl.Reward;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Video.Utils
{
    public class LocalVideoUtils
    {
        public static void DeleteTempVideoFiles(LocalVideoFileInfo localFileInfo)
        {
            foreach (KeyValuePair<VideoQuality, string> item in localFileInfo.pathMap)
            {
                // The temp name is the file's directory joined with its name plus ".bk".
                var fileInfo = new global::App.Dm.AlcFileInfo(item.Value);
                var tempFileName = Path.Combine(fileInfo.dirPath, fileInfo.name + ".bk");
                if (File.Exists(tempFileName))
                {
                    try
                    {
                        File.Delete(tempFileName);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public static void DeleteVideo(LocalVideoFileInfo localFileInfo)
        {
            foreach (KeyValuePair<VideoQuality, string> item in localFileInfo.pathMap)
            {
                string path = item.Value;
                if (File.Exists(path))
                {
                    try
                    {
                        File.Delete(path);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Refreshes existOnLocal after the deletes so that HasValidLocalPath reflects the
            // removed files.
            localFileInfo.UpdateExistance();
        }
    }
}
