/*
 * Builds the per-chapter models for the download list and downloads a chapter's videos one after
 * another. VideoDownloadModelFactory hands out one VideoDownloadListItemModel per chapter name.
 * The model derives sizes, a percent and an observable exist state from the chapter's video file
 * info. LmsChapterDownloader queues the chapter's missing videos and runs each one through a UniRx
 * coroutine that streams into a temporary .bk file, moves it to its local path and starts the next
 * item from the completion callback. Byte counts build up on the AlcDownloadObserverEntity shared
 * through the model, and ratio updates go out on the progress subject.
 */
using Assets.Scripts.Mdl.Lms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UniRx;
using App.Dm;
using Assets.Scripts.Mdl.AlcDownload;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Common.Extensions;
using App.Comp;
namespace Assets.Scripts.Mdl.Lms.LmsDownload
{

    public class VideoDownloadModelFactory
    {
        /// <summary>
        /// Models created so far. Nothing removes entries, so a chapter name maps to the same model
        /// for the factory's lifetime.
        /// </summary>
        List<VideoDownloadListItemModel> pool = null;
        public VideoDownloadModelFactory()
        {
            this.pool = new List<VideoDownloadListItemModel>();
        }
        public VideoDownloadListItemModel GetModel(global::Lms.Dm.LmsContentChapter chapter)
        {
            // Matches by chapter name only. A model is added only when no match exists, so at most
            // one entry can match and SingleOrDefault never meets two.
            var model = this.pool.Where(x => x.chapter.Name == chapter.Name).SingleOrDefault();
            if (model != null)
            {
                model.WillReuse();
                return model;
            }
            else
            {
                var newModel = new VideoDownloadListItemModel(chapter);
                this.pool.Add(newModel);
                return newModel;
            }

        }
    }

    /// <summary>
    /// Display state for one chapter in the download list. Sizes, duration and percent are read
    /// once in the constructor; afterwards only existState changes, through UpdateExistState or the
    /// downloader.
    /// </summary>
    public class VideoDownloadListItemModel
    {

        public ReactiveProperty<VideoExistState> existState;
        public string videoName;
        public string groupName;
        public TimeSpan duration;
        public string downloadedSizeText;
        public string totalSizeText;
        public string iconName;
        public ulong downloadedBytes;
        public int percent;
        public ulong totalBytes;
        public global::Lms.Dm.LmsContentChapter chapter;
        AlcDownloadObserverEntity observerEntity = null;

        public VideoDownloadListItemModel(global::Lms.Dm.LmsContentChapter _chapter)
        {
            this.chapter = _chapter;
            existState = new ReactiveProperty<VideoExistState>();
            chapter.ChapterParams();
            this.videoName = chapter.groupDm.title;
            global::Lms.Dm.VideoFileInfo fileInfo = _chapter.GetVideoFileInfo();
            var totalTime = fileInfo.duration;
            this.duration = TimeSpan.FromSeconds(totalTime);
            long totalByte = fileInfo.totalSize;
            downloadedBytes = (ulong)(fileInfo.downloadedSize);
            totalBytes = (ulong)totalByte;
            downloadedSizeText = Assets.Scripts.Common.Utils.UnitUtils.ConvertByteToMB(downloadedBytes).ToString();
            totalSizeText = Assets.Scripts.Common.Utils.UnitUtils.ConvertByteToMB(totalByte).ToString();
            // A zero total would divide by zero, so percent falls back to 0. Example: 30 MB
            // downloaded of 120 MB gives round(25.0) = 25; the clamp caps a downloaded size larger
            // than the total at 100.
            if (totalByte != 0)
            {
                var temp = Mathf.Round((float)downloadedBytes / totalByte * 100);
                temp = Mathf.Clamp(temp, 0, 100);
                this.percent = (int)temp;
            }
            else
            {
                this.percent = 0;
            }

            // A fully downloaded chapter is Exist whatever its percent. Otherwise the rounded
            // percent must be above 0 for SemiExist, so a download under 0.5% still shows
            // NotExist.
            if (chapter.IsAllContentDownloaded())
            {
                existState.Value = VideoExistState.Exist;
            }
            else
            {
                if (this.percent > 0)
                {
                    existState.Value = VideoExistState.SemiExist;
                }
                else
                {
                    existState.Value = VideoExistState.NotExist;
                }

            }
        }

        internal void WillReuse()
        {

        }
        /// <summary>
        /// Unlike the constructor, this checks the raw downloaded size, so a single byte on disk is
        /// enough for SemiExist.
        /// </summary>
        internal void UpdateExistState()
        {
            if (chapter.IsAllContentDownloaded())
            {
                existState.Value = VideoExistState.Exist;
            }
            else if(chapter.GetDownloadedVideoSize()>0)
            {
                existState.Value = VideoExistState.SemiExist;
            }
            else
            {
                existState.Value = VideoExistState.NotExist;
            }
        }


        public string GetSizeString()
        {
            return LangDm.ins.Lcl("boyut_x", "_SIZE_", this.totalSizeText + "MB");
        }
        public string GetDurationString()
        {
            return this.duration.ToPlayerString();
        }

        /// <summary>
        /// Created lazily from the byte counts at that moment and reused afterwards, so the
        /// downloader and any other holder share and update one instance.
        /// </summary>
        public AlcDownloadObserverEntity GetObserverEntity()
        {
            if (observerEntity == null)
            {
                return observerEntity = new AlcDownloadObserverEntity()
                {
                    totalBytes = this.totalBytes,
                    downloadedBytes = this.downloadedBytes,

                };
            }
            else
            {
                return observerEntity;
            }

        }

    }

    public class LmsChapterDownloader
    {
        VideoDownloadListItemModel model;
        /// <summary>
        /// Videos still to fetch. DownloadNextItem takes them from the front, and the queue is set
        /// to null once the run finishes or the downloader is disposed.
        /// </summary>
        Queue<MimetoVideoModelBase> que;
        MimetoVideoModelBase currentItem;
        IDisposable currentCoroutine;
        CompositeDisposable disposables;
        public Subject<float> progress;
        /// <summary>
        /// Bytes the current request reported on the previous loop pass; turns the request's
        /// running total into per-frame increments.
        /// </summary>
        private ulong lastByteValue = 0;
        /// <summary>
        /// Last ratio sent on progress, rounded to two decimals; a new value goes out only when the
        /// rounded ratio changes.
        /// </summary>
        private float lastRatio = 0;
        private string tempWritePath;
        private string writePath;
        UnityWebRequest currentWebRequest;
        /// <summary>
        /// Shared counter from the model. downloadedBytes holds the sizes of finished files;
        /// downloadedBytesTemp adds the file in flight and is reset to downloadedBytes on cancel or
        /// failure.
        /// </summary>
        public AlcDownloadObserverEntity downEntity;
        /// <summary>
        /// Only videos not already on the device are queued; MIMETO videos tied to content that is not
        /// accessible are left out.
        /// </summary>
        public LmsChapterDownloader(VideoDownloadListItemModel model)
        {
            this.model = model;
            var items = model.chapter.GetUniqVideoModels();
            que = new Queue<MimetoVideoModelBase>();
            progress = new Subject<float>();
            disposables = new CompositeDisposable();
            this.downEntity = this.model.GetObserverEntity();
            lastByteValue = 0;
            foreach (var item in items)
            {
                if (item.existOnLocal == false)
                {
                    if (item is MIMETOVideoModel)
                    {
                        var temp = item as MIMETOVideoModel;
                        if (temp.lmsContent != null)
                        {
                            if (temp.lmsContent.accessible == true)
                            {
                                que.Enqueue(item);
                            }
                        }
                        else
                        {
                            que.Enqueue(item);
                        }
                    }
                    else
                    {
                        que.Enqueue(item);
                    }
                }
            }
            // Starting value only; DownloadNode replaces it with a .bk path built from each item's
            // target directory and name.
            this.tempWritePath = VideoDownloadPanelMed.GetTempFilePath();
        }


        public void StartDownload()
        {
            this.DownloadNextItem();
        }
        /// <summary>
        /// Downloads one video. OnCompleted advances the queue and is signalled when the file
        /// already exists, after a cancellation, and after the move into place.
        /// </summary>
        IEnumerator DownloadNode(MimetoVideoModelBase _model, IObserver<float> observer, CancellationToken cancellationToken)
        {
            lastByteValue = 0;
            var url = _model.GetServerPath();
            writePath = _model.localPath;
            var fileInfo = new AlcFileInfo(writePath);
            this.tempWritePath = fileInfo.dirPath + "/" + fileInfo.name + ".bk";
            var dir = fileInfo.dirPath;
            // A file already at the target path is counted as downloaded and skipped without a
            // request.
            if (File.Exists(writePath))
            {
                yield return null;
                long fileSize = new FileInfo(writePath).Length;
                this.downEntity.downloadedBytes += (ulong)(fileSize);
                this.downEntity.downloadedBytesTemp = downEntity.downloadedBytes;
                observer.OnCompleted();
                UnityEngine.Debug.LogWarning(writePath + " dosyası onceden indirilmiş");
                yield break;
            }

            if (!Directory.Exists(dir))
            {
                try
                {
                    Directory.CreateDirectory(dir);
                }
                catch (Exception)
                {

                }
            }

            // A leftover .bk file is removed so the new download starts empty. If deletion fails,
            // a disk-space message is shown and the download still goes ahead; cookie caches are
            // then cleared for the URL and globally.
            if (File.Exists(tempWritePath))
            {
                try
                {
                    File.Delete(tempWritePath);
                }
                catch (Exception)
                {
                    Toast.ShowError(LangDm.ins.Lcl("msg_please_be_sure_empty_disc_space"), 7f);
                }
                yield return new WaitForEndOfFrame();
                UnityWebRequest.ClearCookieCache(new Uri(url));
                UnityWebRequest.ClearCookieCache();
                yield return new WaitForEndOfFrame();
                UnityEngine.Debug.Log(url + "için cache temizlendi ");
            }

            UnityEngine.Debug.Log("url " + url + " indirliyor");
            currentWebRequest = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET);
            currentWebRequest.useHttpContinue = false;
            // With this set, disposing the request also disposes its DownloadHandlerFile.
            currentWebRequest.disposeDownloadHandlerOnDispose = true;
            {
                var handler = new DownloadHandlerFile(tempWritePath);
                // An aborted request deletes the partial temp file.
                handler.removeFileOnAbort = true;
                currentWebRequest.downloadHandler = handler;
                var req = currentWebRequest.SendWebRequest();
                // Polled once per frame until the request finishes or the subscription's token is
                // cancelled.
                while (!req.isDone && !cancellationToken.IsCancellationRequested)
                {
                    // Example: the request reports 3,000,000 bytes after 1,000,000 on the previous
                    // pass, so 2,000,000 is added. The ratio divides by the whole chapter's
                    // totalBytes, so 512 MB of 1024 MB sends 0.5.
                    ulong difference = (currentWebRequest.downloadedBytes - lastByteValue);
                    lastByteValue = currentWebRequest.downloadedBytes;
                    this.downEntity.downloadedBytesTemp += difference;
                    float temp = (float)this.downEntity.downloadedBytesTemp / this.downEntity.totalBytes;
                    temp = (float)Math.Round(temp, 2);
                    if (lastRatio != temp)
                    {
                        observer.OnNext(difference);
                        progress.OnNext(temp);
                        lastRatio = temp;
                    }
                    yield return null;
                }
                // On cancellation the in-flight bytes roll back to the committed total, and
                // completion is signalled instead of an error.
                if (cancellationToken.IsCancellationRequested)
                {
                    handler.Dispose();
                    UnityEngine.Debug.Log("dispose edildi");
                 
                    yield return new WaitForEndOfFrame();
                    currentWebRequest = null;
                    this.downEntity.downloadedBytesTemp = downEntity.downloadedBytes;
                    observer.OnCompleted();
                    yield break;
                }

                // On failure the in-flight bytes roll back, the user is alerted, the temp file is
                // deleted, and both progress and the per-item observer get the error; no
                // OnCompleted follows, so the queue does not advance from here.
                if (currentWebRequest.isNetworkError || currentWebRequest.isHttpError)
                {
                    UnityEngine.Debug.LogWarning(currentWebRequest.error);
                    var msg = LangDm.ins.Lcl("msg_down_net_error_occurred");
                    if (Application.isEditor)
                    {
                        msg += "\n" + url;
                    }
                    this.downEntity.downloadedBytesTemp = downEntity.downloadedBytes;
                    MessageBoxMed.ShowAlert(message: msg, onClick: null);
                    var errorString = "Video İndirilemedi";
                    if (Application.isEditor)
                    {
                        errorString += " yol : " + url + "  " + currentWebRequest.error;
                    }
                    currentWebRequest.Dispose();
                    currentWebRequest = null;
                    if (File.Exists(tempWritePath))
                    {
                        File.Delete(tempWritePath);
                    }

                    progress.OnError(new Exception(errorString));
                    observer.OnError(new Exception(errorString));
                }
                else
                {

                    // Handler and request are disposed before the temp file's length is read and
                    // the file is moved.
                    handler.Dispose();
                    currentWebRequest.Dispose();
                    currentWebRequest = null;
                    yield return null;
                    FileInfo info = new FileInfo(tempWritePath);
                    long fileSize = info.Length;
                    // The size is committed before the size check, so a file rejected below still
                    // counts toward downloadedBytes.
                    this.downEntity.downloadedBytes += (ulong)(fileSize);
                    this.downEntity.downloadedBytesTemp = downEntity.downloadedBytes;
                    // A result under 40000 bytes is reported on progress as an error and stays as
                    // the .bk file; the per-item observer gets neither error nor completion.
                    if (info.Length < 40000)
                    {
                        var errorString = "Dosya Boyut Hatası";
                        progress.OnError(new Exception(errorString));
                        yield break;
                    }
                    // If the move fails, a disk-space alert is shown, but completion is still
                    // signalled and the next item starts.
                    try
                    {
                        File.Move(tempWritePath, writePath);
                    }
                    catch (Exception x)
                    {
                        UnityEngine.Debug.LogWarning(x);
                        MessageBoxMed.ShowAlert(message: LangDm.ins.Lcl("msg_please_be_sure_empty_disc_space"), onClick: null);
                    }
                    UnityEngine.Debug.Log(url + " indirmesi tamamlandı ");
                    observer.OnCompleted();
                }
            }
        }




        /// <summary>
        /// Tears down without completing progress, unlike DownloadCompleted. Disposing the
        /// composite also disposes the running item's subscription.
        /// </summary>
        internal void Dispose()
        {
            if (this.disposables != null)
            {
                this.disposables.Dispose();
                this.disposables = null;
            }
            if (this.progress != null)
            {
                this.progress.Dispose();
                this.progress = null;
            }
            this.que = null;
            this.currentItem = null;
        }

      


        /// <summary>
        /// Each item's completion calls this again, so the queue is worked through one item at a
        /// time. The onNext callback is empty because progress goes out through the progress
        /// subject.
        /// </summary>
        void DownloadNextItem()
        {
            if (this.que != null && this.que.Count > 0)
            {
                this.currentItem = que.Dequeue();
                var currentDownload = Observable
                    .FromCoroutine<float>((observer, cancellationToken) => this.DownloadNode(currentItem, observer, cancellationToken));
                this.currentCoroutine = currentDownload.Subscribe(x =>
                 {
                 },
                 () =>
                 {
                     this.DownloadNextItem();
                 }

                 );
                // Kept in disposables so CancelProgress, Dispose and DownloadCompleted can stop
                // the running item.
                this.currentCoroutine.AddTo(disposables);
                return;
            }
            else
            {
                this.DownloadCompleted();
                return;
            }

        }

        /// <summary>
        /// Reached once the queue is empty, including when nothing was queued at construction, so
        /// the model is marked Exist without a check of the files on disk.
        /// </summary>
        void DownloadCompleted()
        {
            this.model.existState.Value = VideoExistState.Exist;
            if (this.disposables != null)
            {
                this.disposables.Dispose();
                this.disposables = null;
            }
            this.que = null;
            this.currentItem = null;
            if (this.progress != null)
            {
                this.progress.OnCompleted();
            }
        }

        /// <summary>
        /// Aborts the active request first, then disposes the subscriptions. The model's state is
        /// recomputed only while items remain queued: any downloaded bytes give SemiExist,
        /// otherwise NotExist.
        /// </summary>
        public void CancelProgress()
        {
            if (this.currentWebRequest != null)
            {
                currentWebRequest.downloadHandler?.Dispose();
                currentWebRequest.Dispose();
                currentWebRequest = null;
            }
            if (this.disposables != null)
            {
                this.disposables.Dispose();
                this.disposables = null;
            }



            if (model != null && model.existState != null && que != null && que.Count > 0)
            {
                if (model.chapter.GetDownloadedVideoSize() > 0)
                {
                    model.existState.Value = VideoExistState.SemiExist;
                }
                else
                {
                    model.existState.Value = VideoExistState.NotExist;
                }

            }
        }
    }
}
