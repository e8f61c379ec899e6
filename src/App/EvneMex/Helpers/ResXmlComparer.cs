/*
 * Works out which files listed in a remote resource tree must be downloaded, by matching them
 * against the local tree. CompareResDm stores both trees in fields for GetUpdateFileList and wraps
 * a non-empty list in the result.
 */
using System.Collections.Generic;
using System.Linq;
using App.EvneMex.Helpers;
using Assets.Scripts.App.EvneMex.Helpers;
using Assets.Scripts.App.Comp.Notifier;
using Assets.Scripts.App.Dm.Cookies;
using UnityEngine;


namespace App.EvneMex.Helpers
{

    public class ResXmlComparer
    {
        FileResTreeDm local;
        FileResTreeDm serverDm;

        public ResCompareResultDm CompareResDm(FileResTreeDm localDm, FileResTreeDm serverDm)
        {
            this.local = localDm;
            this.serverDm = serverDm;

            ResCompareResultDm ret = new ResCompareResultDm();

            var fileList = GetUpdateFileList();
            if(fileList.Count > 0)
            {
                ret.hasFileItems = true;
                ret.fileList = fileList;
            }

            return ret;
        }


        /// <summary>
        /// With no local files, every remote file is returned. Otherwise a remote file is kept when
        /// no local entry has the same name, ext and folderPath, when its version compares greater,
        /// or when the local file is not on disc. Local files missing from the remote list are
        /// ignored.
        /// </summary>
        List<FileResDm> GetUpdateFileList()
        {
            var reFileList = new List<FileResDm>();

            var remoteFiles = serverDm.root.GetAllFiles();

            if (local.hasLocalFiles == false)
            {
                Debug.Log("tüm uzak dosyalar");
                return remoteFiles;
            }
            
            var localFiles = local.root.GetAllFiles();

            // changed method for caring versions and availability on the disc
            // lead to re-download files that missing
            
            Debug.Log("locallen : " + localFiles.Count());

            foreach (var item in remoteFiles)
            {
                // SingleOrDefault throws InvalidOperationException if two local entries share the
                // same name, ext and folderPath.
                var file = localFiles.SingleOrDefault(x => x.name == item.name && x.ext == item.ext && x.folderPath == item.folderPath);

                if (file == null || item.version.CompareTo(file.version) > 0 || !file.existOnDisc)
                {
                    reFileList.Add(item);
                    Debug.Log("eklendi " + item.path );
                }

            }

            return reFileList;
        }
    }

    /// <summary>
    /// fileList stays null when hasFileItems is false.
    /// </summary>
    public class ResCompareResultDm
    {
        public bool hasFileItems;
        public List<FileResDm> fileList;
    }



}
