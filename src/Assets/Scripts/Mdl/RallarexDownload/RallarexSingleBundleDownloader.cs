/*
 * Downloads or loads one asset bundle described by a BundleResDm. Start waits for the cache and
 * requests the bundle keyed by its file hash. It then polls progress each frame when the bundle
 * needs downloading, and otherwise just waits for the request. On success, the bundle goes to
 * BundleResDm.OnDownloadCompleted and progressObservable completes; on failure, a toast is shown
 * and the observable errors instead.
 */
using System;
using App.EvneMex;
using Assets.Scripts.Common.Log;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Scripts.Mdl.RallarexDownload
{
    public class RallarexSingleBundleDownloader : RallarexDownloadableContent
    {
        BundleResDm bundleDm;
        public RallarexSingleBundleDownloader(BundleResDm bundle)
        {
            bundleDm = bundle;
            this.totalBytes = bundleDm.size;
        }

        bool _isDone;

        public override bool isDone
        {
            get { return _isDone; }
        }

        public override System.Collections.IEnumerator Start()
        {
            // The cache must be ready before a hash-keyed bundle request is made.
            while (!Caching.ready)
            {
                yield return null;
            }

            String url = bundleDm.remotePath;
            uint version = bundleDm.crc;
            uint vv = bundleDm.version;
            
            Hash128 h = Hash128.Parse(bundleDm.fileHash);

            UnityWebRequest uwr = UnityWebRequestAssetBundle.GetAssetBundle(url,h,0);

         
            
            UnityWebRequestAsyncOperation ww = uwr.SendWebRequest();

            bool needDownload = bundleDm.needDownload;

            // needDownload changes only how progress is reported; the same request serves both
            // cases.
            if (needDownload)
            {
                yield return new WaitForEndOfFrame();
                while (!ww.isDone)
                {
                    ulong currentByteValue = uwr.downloadedBytes;
                    // This is the delta per frame. With 1,000 then 2,500 bytes received, the
                    // second frame emits 1,500, and 2,500 of a 10,000 total gives a ratio of 0.25.
                    var deltaBytes = currentByteValue - lastByteValue;
                    lastByteValue = currentByteValue;

                    downloadedBytesTemp += deltaBytes;
                    progressObservable.OnNext(deltaBytes);


                    // Guards the division for bundles recorded with size 0.
                    if (totalBytes > 0)
                    {
                        downloadRatio = downloadedBytesTemp / (float) totalBytes;
                    }
               
                    yield return null;
                }
            }
            else
            {
                yield return ww;
            }

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                string _statusText = global::App.Dm.LangDm.ins.Lcl("msg_down_net_error_occurred");
                float nextTime = Time.time;
                
                Toast.ShowOnce(_statusText, 5, 9898989, ToastType.WARNING);

                RallarexLogger.Error(url + " \n yolundaki bundle indirilemedi " +uwr.error);
                // OnError ends the observable, and _isDone stays false on this path.
                progressObservable.OnError(new System.Exception(url + " yolundaki bundle indirilemedi " + uwr.error));
            }
            else
            {
                lastByteValue = 0;
                // The counters are set from the recorded bundle size rather than from the polled
                // bytes.
                downloadedBytes += bundleDm.size;
                downloadedBytesTemp = downloadedBytes;
                
                // The bundle is taken from the handler before uwr is disposed at the end.
                AssetBundle ab = DownloadHandlerAssetBundle.GetContent(uwr);

                bundleDm.OnDownloadCompleted(ab);
                if(needDownload)
                    RallarexLogger.ELog(url + " indirmesi tamamlandı ");
                else
                {
                    RallarexLogger.ELog(bundleDm.key + " local cachdan yüklendi");
                }

                _isDone = true;
                progressObservable.OnCompleted();

                if(needDownload)
                    OnBundleDownloaded();
            }

            uwr.Dispose();
        }

        void OnBundleDownloaded()
        {
        }
    }
}
