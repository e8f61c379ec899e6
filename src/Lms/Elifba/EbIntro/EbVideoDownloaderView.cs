/*
 * Downloads a video file in a coroutine and shows progress by scaling an image's x axis. On
 * success it writes the bytes to the model's local path and raises onComplete; on failure it
 * raises onError. BeginDownload takes the total size from the model, shows the panel and starts
 * the download. Progress is a running sum of per-frame byte deltas divided by that size.
 */
using System.Collections;
using System.Collections.Generic;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.Log;
using Assets.Scripts.Mdl.Media.Video;
using VideoDm = Assets.Scripts.Mdl.Media.Video.VideoDm;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lms.Elifba.EbIntro
{
    public class EbVideoDownloaderView : MonoBehaviour
    {
        public Image progressImage;
        /// <summary>
        /// lastByteValue is the byte count seen on the previous frame; downloadedBytesTemp sums the
        /// per-frame deltas.
        /// </summary>
        int lastByteValue, downloadedBytesTemp;
        float totalBytes;
        int downloadedBytes;
        float lastRatio;
        public bool onDownlading;
        public VideoDm.MimetoVideoModelBase videoModel;
        public UnityEvent onComplete, onError;
        public void  ShowPanel()
        {
            // Fades in from fully transparent over one second; HidePanel falls back to plain
            // deactivation when no CanvasGroup exists.
            var cg = GetComponent<CanvasGroup>();
            cg.alpha = 0;
            gameObject.SetActive(true);
            cg.DOFade(1, 1f);
        }


        public void HidePanel()
        {
            var cg = GetComponent<CanvasGroup>();
            if (cg)
            {
                cg.alpha = 1;
                // The object is deactivated only after the fade-out ends.
                cg.DOFade(0, 1f).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void ProgressTo(float ratio)
        {
            // A zero total with zero downloaded gives 0/0 = NaN, which becomes 0. Clamping keeps
            // the scale within 0–1, so an infinite ratio shows as full.
            if (float.IsNaN(ratio)) {
                ratio = 0;
            }
            ratio = Mathf.Clamp01(ratio);
            progressImage.transform.localScale = new Vector3(ratio, 1, 1);
        }

        public void BeginDownload(VideoDm.MimetoVideoModelBase videoModel)
        {
            this.videoModel = videoModel;
            totalBytes = videoModel.size;
            ShowPanel();
            StartCoroutine(DownloadNode());
        }

        IEnumerator DownloadNode()
        {
            string url = videoModel.GetServerPath();
            Debug.Log("url " + url + " indirliyor");
            using (WWW www = new WWW(url))
            {
                while (!www.isDone)
                {
                    // Example: bytesDownloaded 1000 with last 0 adds 1000; with totalBytes 4000
                    // the ratio is 0.25, drawn at quarter width.
                    var chnageOnDownloaded = www.bytesDownloaded - lastByteValue;      
                    lastByteValue = www.bytesDownloaded;
                    downloadedBytesTemp = downloadedBytesTemp + chnageOnDownloaded;
                  
                    var ratio = downloadedBytesTemp / (float)totalBytes;
                    ProgressTo(ratio);
                    Debug.Log("ratio " + ratio);
                    // Rounding to two decimals limits the progress log to one line per hundredth
                    // of change.
                    ratio = (float)System.Math.Round(ratio, 2);
                    if (lastRatio != ratio)
                    {
                        lastRatio = ratio;
                        Debug.Log(downloadedBytesTemp + " : " +  totalBytes + "  indiriliyor ...");
                    }
                  
                    yield return null;
                }

                // Hiding happens only in the success branch below; this branch only logs and
                // raises onError.
                if (!string.IsNullOrEmpty(www.error))
                {
                    // The URL is logged only in the editor.
                    if (Application.isEditor)
                    {
                        RallarexLogger.Warning(url + " yolundaki  video indirilemedi ");
                    }
                    else {
                        RallarexLogger.Warning("  video indirilemedi ");
                    }
             
                    onError.Invoke();
                }
                else
                {
                    try
                    {
                        var clip = www.bytes;
                        var localPath = videoModel.localPath;
                        var fileInfo = new RallarexFileInfo(localPath);
                        var dirPath = fileInfo.dirPath;
                        // WriteAllBytes needs the directory to exist, so it is created first.
                        if (!System.IO.Directory.Exists(dirPath))
                        {
                            System.IO.Directory.CreateDirectory(dirPath);
                        }
                        System.IO.File.WriteAllBytes(localPath, clip);
                        downloadedBytes += www.bytesDownloaded;
                        downloadedBytesTemp = downloadedBytes;
                        // The model's local-file flag is refreshed before onComplete, so listeners
                        // see the file as present.
                        videoModel.UpdateLocalFileExistanceFlag();          
                        Debug.Log(url + " indirmesi tamamlandı ");
                        Debug.Log("yazılan path");
                        Debug.Log(localPath);
                        onComplete.Invoke();
                    }
                    catch (System.Exception ex)
                    {
                        // Any failure while writing is reported to the user as a disk-space alert
                        // and raises onError; HidePanel still runs afterwards.
                        Debug.LogWarning(ex.Message);
                        App.Comp.MessageBoxMed.ShowAlert(App.Dm.LangDm.ins.Lcl("msg_please_be_sure_empty_disc_space"));
                        onError.Invoke();
                    }
                   
                    HidePanel();
                }
            }
        }
    }
}
