/*
 * Downloads a list of resource files one after another and normalizes XML and JSON text. Each file
 * is encrypted with EncryptedXmlSerializer and written under persistentDataPath with a "temp_"
 * name prefix. SetFiles starts the chain, and each successful write starts the next item. progress
 * gets index/count before each item, then 1 and completion at the end. RenameTempFiles must be
 * called afterwards to move every temp file onto its final name.
 */
using App.Comp;
using App.Dm;
using Assets.Scripts.App.Dm.DirDm;
using Assets.Scripts.Common.Log;
using Assets.Scripts.Common.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

namespace App.EvneMex.ResDownloader
{
    public class FileResDownloader
    {
        /// <summary>
        /// download progress value between 0-1
        /// </summary>
        public Subject<float> progress = new Subject<float>();

        /// <summary>
        /// Resource version passed to AlcUrlProvider when the remote URL of each file is built.
        /// </summary>
        private string remoteVersion;
        private List<FileResDm> fileList;
        private FileResDm currItem;
        /// <summary>
        /// Starts at -1 because DownloadNextItem increments before reading, so the first item is
        /// index 0.
        /// </summary>
        private int index = -1;

        public FileResDownloader(String resVersion)
        {
            this.remoteVersion = resVersion;
        }
        public void SetFiles(List<FileResDm> fileList)
        {
            this.fileList = fileList;
            UnityEngine.Debug.Log("sub files download start");
            // Each item is started as a new coroutine from the previous one. If a download or
            // write fails, the chain stops and progress reports the error.
            Observable.FromCoroutine(DownloadNextItem).Subscribe();
        }

        private IEnumerator DownloadNextItem()
        {

            index++;
            if (index < fileList.Count)
            {
                // The ratio counts the files finished before this one. For example, with 4 files
                // the item starts report 0, 0.25, 0.5 and 0.75, then 1 at the end.
                var ratio = index / (float)fileList.Count;
                progress.OnNext(ratio);

                currItem = fileList[index];

                var url = GetRemotePath(currItem);

                UnityWebRequest req = UnityWebRequest.Get(url);
                yield return req.SendWebRequest();
                if (!req.isNetworkError && !req.isHttpError)
                {

                    var xw = req.downloadHandler.text;


                    var localPath = GetLocalPath(currItem, true);
                    var fileInfo = new App.Dm.AlcFileInfo(localPath);
                    if (Directory.Exists(fileInfo.dirPath) == false)
                    {
                        Directory.CreateDirectory(fileInfo.dirPath);
                    }


                    // XML is trimmed of surrounding whitespace and cleared of the UTF-8 mark. A
                    // declaration is added if the text has none.
                    if (currItem.ext == "xml")
                    {
                        xw = xw.Trim(new Char[] { '\r', '\n', ' ', '\t' });
                        xw = XmlUtils.RemoveMarkUTF8(xw); //MARK UTF-8 ifadesi için temizleme
                        if (xw.Contains("<?xml") == false)
                        {
                            xw = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xw;
                        }
                    }
                    else
                    if (currItem.ext == "json")
                    {
                        // JSON keeps the text from the first '{' onward, so any leading characters
                        // are dropped.
                        xw = xw.Trim();
                        var firstBraceIdx = xw.IndexOf('{');
                        xw = xw.Substring(firstBraceIdx);

                    }




                    // Every file is encrypted before it is written, whatever its type.
                    xw = EncryptedXmlSerializer.EncryptData(xw);

                    try
                    {
                        // A write failure also shows a message about free disk space.
                        System.IO.File.WriteAllText(localPath, xw, Encoding.UTF8);
                        Observable.FromCoroutine(DownloadNextItem).Subscribe();
                    }
                    catch (Exception ex)
                    {
                        progress.OnError(ex);
                        var message = LangDm.TLcl("msg_please_be_sure_empty_disc_space");
                        MessageBoxMed.ShowAlert(message, null);
                    }
                }
                else
                {
                    Toast.Show(LangDm.TLcl("msg_down_error_occurred", "Dosya indirme hatası !"), 6, ToastType.ERROR);
                    UnityEngine.Debug.Log(req.error);
                    AlcLogger.Error("güncelleme veri dosyası indirilemedi : " + url);
                    progress.OnError(new Exception(req.error + " : " + url));
                }

            }
            else
            {
                progress.OnNext(1);
                progress.OnCompleted();
            }

        }

        /// <summary>
        /// Builds persistentDataPath/folderPath/[temp_]name.ext and creates the folder if needed.
        /// Only txt keeps its own extension, while xml, json and every other type are stored as
        /// dat. For example, folder "data", name "items" and ext "xml" with the prefix give
        /// data/temp_items.dat.
        /// </summary>
        private string GetLocalPath(FileResDm currItem, bool includeUnderscore)
        {
            var localFolderPath = UnityEngine.Application.persistentDataPath + "/" + currItem.folderPath;
            if (!Directory.Exists(localFolderPath))
            {
                Directory.CreateDirectory(localFolderPath);
            }
            localFolderPath += "/";
            if (includeUnderscore)
            {
                localFolderPath += "temp_";
            }

            var extension = "dat"; //deafult extensions
            if (currItem.ext == "xml")
            {
            }
            else 
            if (currItem.ext == "json")
            {
            }
            else if (currItem.ext == "txt")
            {
                extension = currItem.ext;
            }

            localFolderPath += currItem.name + "." + extension;
            return localFolderPath;
        }


        /// <summary>
        /// download edilen dosyaların adları değiştiriliyor
        /// </summary>
        public void RenameTempFiles()
        {
            // Each existing final file is deleted first because File.Move does not overwrite. A
            // missing temp file makes File.Move throw, which ends the loop.
            foreach (var x in fileList)
            {
                var path = GetLocalPath(x, false);
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }

                System.IO.File.Move(GetLocalPath(x, true), path);
            }
        }

        private string GetRemotePath(FileResDm currItem)
        {
            return AlcUrlProvider.GetResourcePath(currItem, this.remoteVersion);
        }

        /// <summary>
        /// release resources
        /// </summary>
        public void Destroy()
        {

            // Clears the list and disposes the progress subject. The null check lets Destroy run
            // more than once.
            fileList = null;
            currItem = null;

            if (progress != null)
            {
                progress.Dispose();
                progress = null;
            }

        }
    }
}
