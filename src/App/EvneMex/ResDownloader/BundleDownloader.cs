/*
 * Loads asset bundles one at a time from a queue and reports combined progress on a Subject as a
 * 0–1 ratio. Each bundle comes either from a local file through AssetBundle.LoadFromFileAsync or
 * over the network through UnityWebRequest and Unity's bundle cache. DownloadNext pops an item and
 * runs one coroutine for it as an observable, and that observable's completion calls DownloadNext
 * again. Items therefore run in sequence until the queue is empty, and then DownloadCompleted
 * emits 1. The byte counters span the whole queue. Disposing the subscriptions in disposables,
 * through StopDownloading or Destroy, cancels the running coroutine, and virtual hooks let
 * subclasses react to each item, ratio, error and finished download.
 */
using App.Comp;
using App.Dm;
using Assets.Scripts.App.EvneMex.Helpers;
using Assets.Scripts.Common.Core;
using Assets.Scripts.Common.Log;
using Assets.Scripts.Common.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

namespace App.EvneMex.ResDownloader
{



    public class BundleDownloader
    {
        /// <summary>
        /// Holds the bundles still to be loaded. Destroy sets it to null, and DownloadNext checks
        /// for that before popping.
        /// </summary>
        public SmQueue<BundleResDm> que = new SmQueue<BundleResDm>();
        protected CompositeDisposable disposables = new CompositeDisposable();
        protected BundleResDm currITem;

        /// <summary>
        /// Sum of the sizes of every queued bundle, fixed at construction. It is the denominator of
        /// every progress ratio.
        /// </summary>
        protected ulong totalBytes = 0;
        /// <summary>
        /// Sum of the sizes of the items that finished loading. Each success adds the item's
        /// declared size, not the bytes actually counted while polling.
        /// </summary>
        protected ulong downloadedBytes = 0;
        /// <summary>
        /// Running byte count that includes the item in flight. It is reset to downloadedBytes when
        /// each item starts.
        /// </summary>
        protected ulong downloadedBytesTemp = 0;
        /// <summary>
        /// Bytes gained since the previous poll of the current request.
        /// </summary>
        protected ulong deltaBytes = 0;
        /// <summary>
        /// Byte count seen at the previous poll. It is reset to 0 before each new request, so the
        /// first delta equals everything received so far.
        /// </summary>
        protected ulong lastByteValue = 0;
        /// <summary>
        /// Emits the overall ratio, then either errors or completes. Destroy sets it to null.
        /// </summary>
        public Subject<float> progress = new Subject<float>();
        protected SceneResDm sceneDm;
        /// <summary>
        /// Static, so the five-second alert throttle in LoadStreamBundle holds across every
        /// instance.
        /// </summary>
        private static float lastErrorTime;
        public bool isDownloading { get; private set; }

        /// <summary>
        /// When true, items for which CanUseInAppBundle returns true are read from the in-app
        /// bundle directory instead of being downloaded.
        /// </summary>
        protected bool tryForceLoadFromStreaming = true;

        public BundleDownloader()
        {

        }

        /// <summary>
        /// Queues the single bundle only if it is not already in memory. Otherwise StartDownload
        /// goes straight to DownloadCompleted and emits 1.
        /// </summary>
        public BundleDownloader(BundleResDm bundleDm, bool tryForceLoadFromStreaming) : this()
        {
            this.tryForceLoadFromStreaming = tryForceLoadFromStreaming;
            if (bundleDm.onMemory == false)
            {
                que.Add(bundleDm);
                totalBytes += bundleDm.size;
            }

        }

        /// <summary>
        /// Queues every bundle of the scene that is not in memory and sums their sizes. For
        /// example, bundles of 400 and 600 bytes, the first already in memory, give a totalBytes of
        /// 600. This constructor leaves tryForceLoadFromStreaming at its default of true.
        /// </summary>
        public BundleDownloader(SceneResDm sceneDm) : this()
        {

            foreach (var x in sceneDm.GetAllBundleDm())
            {
                if (x.onMemory == false)
                {
                    que.Add(x);
                    totalBytes += x.size;
                }
            }

        }



        /// <summary>
        /// Virtual so subclasses can prepare before the first item. The base class only starts the
        /// chain.
        /// </summary>
        public virtual void StartDownload()
        {
            DownloadNext();
        }

        public void DownloadNext()
        {

            // que is null after Destroy. A null or empty queue ends the run through
            // DownloadCompleted.
            if (que != null && que.Count > 0)
            {
                this.isDownloading = true;
                currITem = que.Pop();
                this.BundleItemWillDownload(currITem);
                // Restarts the running count from the completed total, so bytes counted for an
                // earlier item that did not finish are dropped.
                downloadedBytesTemp = downloadedBytes;

                IObservable<float> x = null;

                // Local loading is chosen only when the flag is set and the item reports that it
                // can use the in-app bundle. Every other item goes through DownloadBundle.
                if (tryForceLoadFromStreaming && currITem.CanUseInAppBundle())
                {
                    x = Observable.FromCoroutine<float>((observer, cancellationToken) => LoadStreamBundle(observer, cancellationToken));
                }
                else
                    x = Observable.FromCoroutine<float>((observer, cancellationToken) => DownloadBundle(observer, cancellationToken));


                // Only the completion handler advances the queue. If a coroutine never completes
                // its observer, the chain stops with that item.
                currentCoroutine = x.Subscribe(_ => { }, () =>
                {
                    DownloadNext();
                });

                //use cancellable coroutine
                currentCoroutine.AddTo(disposables);
            }
            else
            {
                DownloadCompleted();
            }
        }

        /// <summary>
        /// Hook called after an item is popped and before its loading starts. It is empty in the
        /// base class.
        /// </summary>
        protected virtual void BundleItemWillDownload(BundleResDm bundleDm)
        {

        }

        /// <summary>
        /// Disposing disposables cancels the running item's coroutine, while the queue and counters
        /// are kept. The method does nothing when no download is running.
        /// </summary>
        public void StopDownloading()
        {
            if (isDownloading)
            {
                if (disposables != null)
                    disposables.Dispose();

                isDownloading = false;
            }
        }



        /// <summary>
        /// Subscription of the item now loading. It is also held in disposables.
        /// </summary>
        IDisposable currentCoroutine;
        /// <summary>
        /// Request for the main bundle in DownloadBundle, kept in a field so Destroy can dispose
        /// it.
        /// </summary>
        UnityWebRequest currentWebRequest = null;

        /// <summary>
        /// Loads the current item's bundle file from InAppBundleHelper's directory and turns the
        /// async load progress into bytes for the shared counters.
        /// </summary>
        private IEnumerator LoadStreamBundle(IObserver<float> observer, System.Threading.CancellationToken cancellationToken)
        {
            string key = currITem.key;
            var dir = InAppBundleHelper.Instance.targetDir;

            FileStream fileStream = null;
            String url = "";

            AssetBundleCreateRequest req;
            // In the editor and the Windows player, the file name is the key plus ".dat". On other
            // platforms it is the bare key.
            if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                url = System.IO.Path.Combine(dir, key + ".dat");
                req = AssetBundle.LoadFromFileAsync(url);
            }
            else
            {
                url = System.IO.Path.Combine(dir, key);
                req = AssetBundle.LoadFromFileAsync(url);
            }



            float lastProgress = 0;
            while (!req.isDone && !cancellationToken.IsCancellationRequested)
            {
                // req.progress is cumulative, so only its increase since the previous frame is
                // scaled by the item size. For example, with a size of 600 and progress rising
                // from 0.25 to 0.5, 150 bytes are added. The cast to ulong drops any fraction.
                float progress = req.progress - lastProgress;
                lastProgress = req.progress;

                float currentLoaded = progress * this.currITem.size;
                this.downloadedBytesTemp += (ulong)currentLoaded;


                if (totalBytes > 0)
                {
                    float ratio = downloadedBytesTemp / (float)totalBytes;
                    this.progress.OnNext(ratio);
                }

                yield return null;
            }

            // On cancellation this instance is torn down and nothing is sent to the observer, so
            // no completion or error is emitted. The bundle the request loaded is unloaded, so a
            // later load of the same file is not refused.
            if (cancellationToken.IsCancellationRequested)
            {
                if (req.assetBundle != null)
                    req.assetBundle.Unload(true);
                Destroy();
                yield break;
            }

            // A null bundle means the file could not be loaded.
            if (req.assetBundle == null)
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }

                var message2 = LangDm.ins.Lcl("msg_down_net_error_occurred");
                var tc = Time.time;
                // The alert is shown at most once per five seconds of game time across all
                // instances. Errors at 10 s and 12 s show one alert, and an error at 16 s shows
                // another. The error still reaches progress every time.
                if (BundleDownloader.lastErrorTime == 0 || tc - BundleDownloader.lastErrorTime > 5)
                {
                    BundleDownloader.lastErrorTime = Time.time;
                    MessageBoxMed.ShowAlert(message2, null);
                }

                AlcLogger.Error(url + " \n yolundaki bundle indirilemedi ");
                // The observer is not completed here, so DownloadNext is not called and no further
                // items are loaded.
                this.progress.OnError(new Exception(url + " yolundaki bundle indirilemedi "));

            }
            else
            {
                // On success the item's full size replaces the estimated bytes. The loaded bundle
                // is handed to the item before the observer completes and the next item starts.
                this.lastByteValue = 0;
                this.downloadedBytes += currITem.size;
                this.downloadedBytesTemp = downloadedBytes;
                this.currITem.OnStreamLoadCompleted(req.assetBundle);

                observer.OnCompleted();
            }
        }


        /// <summary>
        /// Downloads the current item's linked files to disk first. It then fetches the bundle
        /// itself through Unity's bundle cache, keyed by the item key and its file hash.
        /// </summary>
        private IEnumerator DownloadBundle(IObserver<float> observer, System.Threading.CancellationToken cancellationToken)
        {

            while (!Caching.ready)
            { //cashlenebilmesi için hazır olması beklenir.
                Debug.Log("caching isn't ready : " + Time.frameCount);
                yield return null;
            }

            if (currITem.linkedFileList != null)
            {

                var notDownloadFileDm = currITem.linkedFileList.Where(x => !x.Exist).FirstOrDefault();
                // The list is re-queried after every downloaded file. A failed request ends this
                // item with an error instead of retrying.
                while (notDownloadFileDm != null)
                {
                    // Path is the local target file and Url is the source. The target's directory
                    // is created if it is missing, so DownloadHandlerFile can write there.
                    var url = notDownloadFileDm.Path;
                    var fileInfo = new AlcFileInfo(url);

                    if (Directory.Exists(fileInfo.dirPath) == false)
                    {
                        Directory.CreateDirectory(fileInfo.dirPath);
                    }

                    UnityWebRequest currentWebRequest = new UnityWebRequest(notDownloadFileDm.Url, UnityWebRequest.kHttpVerbGET);
                    currentWebRequest.useHttpContinue = false;

                    // The file handler writes the response body straight to the target path and
                    // deletes the partial file if the request is aborted.
                    currentWebRequest.disposeDownloadHandlerOnDispose = true;
                    DownloadHandlerFile handler = new DownloadHandlerFile(url);
                    handler.removeFileOnAbort = true;
                    currentWebRequest.downloadHandler = handler;


                    var req2 = currentWebRequest.SendWebRequest();


                    lastByteValue = 0;
                    while (!req2.isDone && !cancellationToken.IsCancellationRequested)
                    {
                        // Bytes are counted as the increase since the previous poll. lastByteValue
                        // was reset to 0 just above, so the first poll counts everything received
                        // so far.
                        this.deltaBytes = currentWebRequest.downloadedBytes - lastByteValue;
                        lastByteValue = currentWebRequest.downloadedBytes;

                        this.downloadedBytesTemp += deltaBytes;

                        if (totalBytes > 0)
                        {
                            float ratio = downloadedBytesTemp / (float)totalBytes;
                            UpdateRatio(ratio);
                        }

                        yield return null;
                    }

                    // On cancellation the file request is aborted and disposed before this
                    // instance is destroyed.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        currentWebRequest.Abort();
                        currentWebRequest.Dispose();
                        Destroy();
                        yield break;
                    }

                    // A failed linked file ends this item. The observer is not completed, so the
                    // queue stops and the bundle itself is never requested.
                    if (currentWebRequest.isNetworkError || currentWebRequest.isHttpError)
                    {
                        this.isDownloading = false;
                        var message = LangDm.ins.Lcl("msg_down_error_occurred", "Dosya indirme hatası !");
                        Toast.Show(message, 6, ToastType.ERROR);

                        String fileErrorTxt = notDownloadFileDm.Url + " linked file download failed " + currentWebRequest.error;
                        currentWebRequest.Dispose();
                        Debug.Log(fileErrorTxt);
                        this.progress.OnError(new Exception(fileErrorTxt));
                        yield break;
                    }
                    else
                    {
                        // Lets the item record the finished file before the next missing one is
                        // looked up.
                        notDownloadFileDm.OnItemDownloaded();
                    }

                    notDownloadFileDm = currITem.linkedFileList.Where(x => !x.Exist).FirstOrDefault();

                    lastByteValue = 0;
                }
            }


            string gameUrl = currITem.remotePath;

            var crc = currITem.crc;
            var version = currITem.version;
            // The cache entry is identified by the key and this hash, so a changed fileHash leads
            // to a fresh download instead of the cached copy.
            var fileHash = Hash128.Parse(currITem.fileHash);

            var needDownload = currITem.needDownload; //this flag from the bundle dm


            // The third argument is a CRC of 0, which Unity treats as no CRC check.
            this.currentWebRequest = UnityWebRequestAssetBundle.GetAssetBundle(gameUrl
                , new CachedAssetBundle(currITem.key, fileHash)
                , 0);



            var req = this.currentWebRequest.SendWebRequest();
            // With needDownload set, the request is polled each frame to feed progress. Otherwise
            // the bundle is expected from the cache, and the coroutine just waits on the request.
            if (needDownload)
            {
                yield return new WaitForEndOfFrame();
                while (!req.isDone && !cancellationToken.IsCancellationRequested)
                {
                    //bundle şu anda indiriliyorsa ..
                    this.deltaBytes = this.currentWebRequest.downloadedBytes - lastByteValue;
                    lastByteValue = this.currentWebRequest.downloadedBytes;

                    this.downloadedBytesTemp += deltaBytes;

                    if (totalBytes > 0)
                    {
                        float ratio = downloadedBytesTemp / (float)totalBytes;
                        UpdateRatio(ratio);
                    }

                    yield return null;
                }


            }
            else
            {
                //indirilmiş zaten local cachdan getirilecek..
                yield return req;
            }


            // The field is cleared before Destroy, so Destroy does not dispose this request.
            if (cancellationToken.IsCancellationRequested)
            {
                this.currentWebRequest = null;
                Destroy();
                yield break;
            }

            // This branch does not stop the chain, unlike a failed linked file. It falls through
            // to dispose the request and complete the observer, so DownloadNext moves on to the
            // next item.
            if (this.currentWebRequest.isNetworkError || this.currentWebRequest.isHttpError)
            {
                this.isDownloading = false;
                var message = LangDm.ins.Lcl("msg_down_net_error_occurred");
                Toast.ShowOnce(message, 5, 9898989, ToastType.WARNING);

                // Hook for subclasses. The base class only clears isDownloading again.
                this.DownloadErrorAccoured(this.currentWebRequest);

                String errorTxt = gameUrl + " yolundaki bundle indirilemedi " + this.currentWebRequest.error;
                Debug.Log(errorTxt);
                this.progress.OnError(new Exception(errorTxt));


            }
            else
            {
                // Counts the full item size and resets the per-request byte mark, so the next
                // request starts its deltas from 0.
                this.lastByteValue = 0;
                this.downloadedBytes += currITem.size;
                this.downloadedBytesTemp = downloadedBytes;


                AssetBundle assetBundle = DownloadHandlerAssetBundle.GetContent(this.currentWebRequest);

                currITem.OnDownloadCompleted(assetBundle);

                if (needDownload)
                {
                    AlcLogger.ELog(gameUrl + " indirmesi tamamlandı ");
                }
                else
                {
                    AlcLogger.ELog(currITem.key + " local cachdan yüklendi");
                }

                // cached olmayan dosyalar için kaydetme ihtiyacı var
                if (needDownload)
                {
                    // Only bundles actually fetched over the network reach this hook. Loads served
                    // from the cache skip it.
                    OnBundleDownloaded(currITem);
                }

            }

            // Disposes the request on both the error and the success path before the observer
            // completes.
            if (this.currentWebRequest != null)
            {
                this.currentWebRequest.Dispose();
            }

            this.currentWebRequest = null;
            observer.OnCompleted();


        }



        /// <summary>
        /// Virtual so subclasses can redirect the ratio. The null check covers progress having been
        /// cleared by Destroy.
        /// </summary>
        protected virtual void UpdateRatio(float ratio)
        {
            progress?.OnNext(ratio);
        }

        protected virtual void DownloadErrorAccoured(UnityWebRequest uwr)
        {
            this.isDownloading = false;
        }

        /// <summary>
        /// Called after a network download succeeds. It is empty in the base class.
        /// </summary>
        protected virtual void OnBundleDownloaded(BundleResDm currITem)
        {

        }







        private IEnumerator DownloadBundleLegacy()
        {
            while (!Caching.ready)
            {
                yield return null;
            }

            string gameUrl = currITem.remotePath;
            uint crc = currITem.crc;
            uint version = currITem.version;

            WWW www = WWW.LoadFromCacheOrDownload(gameUrl, (int)version);


            while (!www.isDone)
            {
                ulong deltaBytes = ((ulong)www.bytesDownloaded - lastByteValue);
                lastByteValue = (ulong)www.bytesDownloaded;
                this.downloadedBytesTemp += deltaBytes;

                if (totalBytes > 0)
                {
                    float ratio = downloadedBytesTemp / (float)totalBytes;
                    progress.OnNext(ratio);
                }

                yield return null;
            }


            if (!String.IsNullOrEmpty(www.error))
            {

                // The alert is shown only when the device reports no network reachability. Other
                // errors are only logged and sent to progress.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    var message = LangDm.ins.Lcl("msg_down_net_error_occurred");
                    MessageBoxMed.ShowAlert(message, null);
                }


                AlcLogger.Error(gameUrl + " \n yolundaki bundle indirilemedi ");
                progress.OnError(new Exception(gameUrl + " yolundaki bundle indirilemedi " + www.error));

            }
            else
            {
                this.lastByteValue = 0;
                this.downloadedBytes += currITem.size;
                this.downloadedBytesTemp = downloadedBytes;

                currITem.OnDownloadCompleted(www.assetBundle);

                if (currITem.needDownload)
                {
                    AlcLogger.ELog(gameUrl + " indirmesi tamamlandı ");
                }
                else
                {
                    AlcLogger.ELog(currITem.key + " local cachdan yüklendi");
                }

            }

            www.Dispose();

        }

        /// <summary>
        /// Releases everything on the first call. Later calls find disposables null and do nothing.
        /// </summary>
        public virtual void Destroy()
        {
            if (disposables != null)
            {
                if (currentWebRequest != null)
                {
                    currentWebRequest.Dispose();
                    currentWebRequest = null;
                }

                disposables.Dispose();
                disposables = null;
                que = null;
                currITem = null;
                progress = null;
                sceneDm = null;
            }


        }

        /// <summary>
        /// Emits a final ratio of 1 before completing, so listeners see 1 even when the queue was
        /// empty and no item reported progress.
        /// </summary>
        protected virtual void DownloadCompleted()
        {
            this.isDownloading = false;
            progress.OnNext(1);
            progress.OnCompleted();
        }
    }
}
