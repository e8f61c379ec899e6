/*
 * Sits between the download panel and chapter downloaders: it builds models for chapters, runs one
 * LmsChapterDownloader at a time and keeps further models in a FIFO queue. Each downloader's
 * progress stream feeds the circle bar and size text. Its completion marks the model Exist and
 * starts the next queued model. Its error stops progress, calls the stored error callback and
 * starts the next queued model if there is one. When the queue runs empty, the panel is told the
 * download completed and the stored completion callback runs once. Panel buttons are wired once,
 * after the panel's Start observable completes, from either ShowView or InitComp.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Common.CommonComps.AskParent;
using Assets.Scripts.Mdl.SettingsWindow.subPanels;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video.Utils;
using DG.Tweening;
using Lms.Dm;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Assets.Scripts.Common.Utils;
using UniRx;
using App.Dm;
using App.Comp;

namespace Assets.Scripts.Mdl.Lms.LmsDownload
{
    public class VideoDownloadPanelMed : MonoBehaviour, IAlcSWSubPanelComp
    {
        /// <summary>
        /// Model of the chapter being downloaded; it is set together with currDownloader and
        /// cleared with it in ClearCurrDownloader.
        /// </summary>
        public VideoDownloadListItemModel currentModel;
        /// <summary>
        /// Models waiting behind the active download, taken in order by DownloadNextModel;
        /// RemoveDownloadItemOnQueue rebuilds it without one model.
        /// </summary>
        public Queue<VideoDownloadListItemModel> que;

        public LmsChapterDownloader currDownloader;
        public VideoDownloadPanel view;
        public Image coverImage;
        bool initBefore;
        /// <summary>
        /// The setter calls DownloadingStarted only on a false-to-true change, so the progress
        /// section is shown once per run; writing _isDownloading directly, as StopCurrentProgress
        /// does, sends no notification.
        /// </summary>
        public bool isDownloading
        {
            get { return _isDownloading; }
            
            set
            {
                if (value != _isDownloading)
                {
                    _isDownloading = value;
                    
                    if (value == true)
                    {
                        DownloadingStarted();
                    }
                }
            }
        }
        
        /// <summary>
        /// Set by DownloadSceneContent. The completion callback is cleared after one call; the
        /// error callback is kept.
        /// </summary>
        private Action onDownloadCompleted;
        private Action<Exception> onError;

        public Canvas parentCanvas;
        public bool _isDownloading;

        public VideoDownloadModelFactory downItemModelFactory;

        /// <summary>
        /// Creates the queue and the model factory. The panel and cover start hidden only when a
        /// cover image exists, and the parent canvas is hidden when it is set.
        /// </summary>
        private void Awake()
        {
            _isDownloading = false;
            que = new Queue<VideoDownloadListItemModel>();
            downItemModelFactory = new VideoDownloadModelFactory();

            if (view == null)
            {
                view = this.GetComponent<VideoDownloadPanel>();
            }

            if (coverImage)
            {
                coverImage.gameObject.SetActive(false);
                view.gameObject.SetActive(false);
            }
            
            if (parentCanvas)
            {
                parentCanvas.gameObject.SetActive(false);
            }

            mbText = "";

            // The size text gets an extra localized suffix only when LangDm.IsUz is true.
            if (LangDm.IsUz)
            {
                mbText = " " + LangDm.ins.Lcl("tas_ix");
            }
        }


        /// <summary>
        /// Activates itself, the panel, the canvas and the cover, then waits for the panel's Start
        /// observable to complete before wiring the buttons once and calling the panel's ShowView
        /// with the shared data service.
        /// </summary>
        public void ShowView()
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            if (!enabled)
            {
                enabled = true;
            }

            if (!view.gameObject.activeSelf)
            {
                view.gameObject.SetActive(true);
            }

            if (parentCanvas)
            {
                parentCanvas.gameObject.SetActive(true);
            }

            if (coverImage)
            {
                coverImage.gameObject.SetActive(true);
                coverImage.DOFade(0f, 0.4f, 1f);
            }
            
            
            // Work happens only in the completion callback; elements are ignored.
            view.StartAsObservable()
                .Subscribe(x => { }, () =>
                {
                    if (!initBefore)
                    {
                        initBefore = true;
                        AddViewListeners();
                    }

                    view.ShowView(LmsDataService.ins);
                });
        }

        /// <summary>
        /// Guarded by initBefore at both call sites so listeners are not added twice.
        /// </summary>
        private void AddViewListeners()
        {
            view.closeButton.onClick.AddListener(() => { HideView(); });

            // The current-item cancel button cancels every queued and active download, not just
            // one.
            view.cancelCurrButton.onClick.AddListener(() =>
            {
                Debug.Log("CURRENT İTEM CANCEL _____________________  ");
                CancelAll();
            });
            view.deleteAllButton.onClick.AddListener(() =>
            {
                // When AskParentWindow requires it, a parent check comes first; only a correct
                // answer leads to the yes/no prompt, and only yes deletes.
                if (AskParentWindow.NeedOpen())
                {
                    AskParentWindow.Open(r =>
                    {
                        if (r == AskParentWindow.APWAction.CorrectClick)
                        {
                            MessageBoxMed.ShowYesNo(LangDm.ins.Lcl("are_you_sure_to_delete_selected_part"),
                                () => { DeletaAll(); });
                        }
                    });
                }
                else
                {
                    MessageBoxMed.ShowYesNo(LangDm.ins.Lcl("are_you_sure_to_delete_selected_part"),
                        () => { DeletaAll(); });
                }
            });
            view.downAllButton.onClick.AddListener(() => { DownloadAll(); });
            view.cancelAllButton.onClick.AddListener(() => { CancelAll(); });
        }

        /// <summary>
        /// Opens the panel and downloads the current chapter; the given callbacks replace any
        /// earlier ones.
        /// </summary>
        public void DownloadSceneContent(Action onVideoDownloaded, Action<Exception> onDownloadError)
        {
            ShowView();
            onDownloadCompleted = onVideoDownloaded;
            onError = onDownloadError;

            StartCoroutine(DownloadSceneContentCoroutine());
        }

        /// <summary>
        /// Waits three frames and then until the panel is ready, so the list items exist before the
        /// chapter's item is looked up.
        /// </summary>
        IEnumerator DownloadSceneContentCoroutine()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            
            // The chapter is read before the wait, so a chapter change during the wait is not
            // picked up.
            var chapter = LmsDataService.ins.currChapter;

            while (!view.ViewReady())
            {
                Debug.Log("view ready degil " +Time.frameCount);
                yield return new WaitForEndOfFrame();
            }

            // The list item's own model is reused when found, so state changes land on the model
            // that item holds; otherwise the factory makes one.
            var liItemView = view.viewList.SingleOrDefault(x => x.model.chapter == chapter);

            VideoDownloadListItemModel model = null;
       
            if (liItemView == null || liItemView.model == null)
            {
                model = downItemModelFactory.GetModel(chapter);
            }
            else
            {
                model = liItemView.model;
            }


            // These checks only log; the item is added in every case.
            if (this.gameObject == null)
            {
                Debug.LogWarning("gameobject null ");
            }

            if (!this.enabled)
            {
                Debug.LogWarning("gameobject null  2 ");
            }

            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("gameobject null 3");
            }

            AddDownloadItem(model);
        }

        /// <summary>
        /// Cancels and disposes the active downloader, refreshes its model's state and hides the
        /// progress section; queued models stay in the queue.
        /// </summary>
        public void StopCurrentProgress()
        {
            _isDownloading = false;
            
            if (currDownloader != null)
            {
                currDownloader.CancelProgress();
                // Must run before ClearCurrDownloader, which sets currentModel to null.
                currentModel.UpdateExistState();
                ClearCurrDownloader();
            }

            view.OnDownloadStop();
        }

        /// <summary>
        /// With no active downloader the model starts at once, or is skipped if it is already
        /// Downloading or Exist; otherwise it is queued and marked OnQueue unless its chapter is
        /// the one downloading.
        /// </summary>
        public void AddDownloadItem(VideoDownloadListItemModel model)
        {
            if (currDownloader == null)
            {
                DownloadModel(model);
            }
            else if (model.chapter != currentModel.chapter)
            {
                que.Enqueue(model);
                model.existState.Value = VideoExistState.OnQueue;
            }
        }

        /// <summary>
        /// Queue has no removal by item, so the queue is rebuilt from a list with the first
        /// matching model removed, keeping the order of the rest.
        /// </summary>
        public void RemoveDownloadItemOnQueue(VideoDownloadListItemModel model)
        {
            if (que.Contains(model))
            {
                var tQueList = que.ToList();

                tQueList.Remove(model);

                que = new Queue<VideoDownloadListItemModel>(tQueList);

                model.UpdateExistState();
            }
        }

        void DownloadModel(VideoDownloadListItemModel model)
        {
            // Models that are already downloading or present are skipped; DownloadNextModel
            // passes over such models itself, so the chain goes on.
            if (model.existState.Value == VideoExistState.Downloading
                || model.existState.Value == VideoExistState.Exist
            )
            {
                return;
            }

            // Turning isDownloading on here shows the progress section before WillDownloadStart
            // fills in its icon and title.
            isDownloading = true;
            currentModel = model;
            model.existState.Value = VideoExistState.Downloading;
            currDownloader = new LmsChapterDownloader(model);

            // Routes the downloader's progress, error and completion to this component; AddTo
            // disposes the subscription when this component is destroyed.
            currDownloader.progress
                .Subscribe(
                    
                        OnCurrDownloaderProgress, 
                        DownErrorHandler, 
                        OnCurrDownloaderCompleted)
                .AddTo(this);

            view.WillDownloadStart(model);

            if (isDownloading == false)
            {
                isDownloading = true;
            }
            
            // Started only after subscribing, so events raised by StartDownload reach the
            // handlers.
            currDownloader.StartDownload();
        }

        /// <summary>
        /// After an error, StopCurrentProgress refreshes the failed model's state, the caller's
        /// error callback runs, and the next queued model starts; with an empty queue no completion
        /// is signalled.
        /// </summary>
        void DownErrorHandler(Exception exc)
        {
            StopCurrentProgress();

            if (onError != null)
            {
                onError(exc);
            }

            if (que.Count > 0)
            {
                DownloadNextModel();
            }
        }

        void DownloadingStarted()
        {
            view.OnDownloadingBegin();
        }
        
        /// <summary>
        /// The model is marked Exist before ClearCurrDownloader sets currentModel to null, then the
        /// chain goes on.
        /// </summary>
        void OnCurrDownloaderCompleted()
        {
            currentModel.existState.Value = VideoExistState.Exist;

            ClearCurrDownloader();

            DownloadNextModel();
        }

        /// <summary>
        /// An empty queue ends the run. For example, with A active and B and C queued, A's
        /// completion starts B, B's starts C, and C's calls DownloadCompleted.
        /// </summary>
        void DownloadNextModel()
        {
            if (que.Count > 0)
            {
                var nextModel = que.Dequeue();

                if (nextModel.existState.Value == VideoExistState.Downloading
                    || nextModel.existState.Value == VideoExistState.Exist)
                {
                    DownloadNextModel();
                    return;
                }
 
                DownloadModel(nextModel);
            }
            else
            {
                DownloadCompleted();
            }
        }


        /// <summary>
        /// Clears isDownloading, updates the panel and runs the completion callback, then nulls it
        /// so a later run does not call it again.
        /// </summary>
        void DownloadCompleted()
        {
            isDownloading = false;

            view.DownloadCompleted();

            if (onDownloadCompleted != null)
            {
                onDownloadCompleted();
                onDownloadCompleted = null;
            }
        }

        /// <summary>
        /// Cancels before disposing so a running transfer stops; it also clears currentModel, so
        /// callers needing the model must read it first.
        /// </summary>
        private void ClearCurrDownloader()
        {
            if (currDownloader != null)
            {
                currDownloader.CancelProgress();
                currDownloader.Dispose();

                currDownloader = null;
                currentModel = null;
            }
        }

        /// <summary>
        /// Suffix appended to the size text; it is empty unless Awake sets it.
        /// </summary>
        string mbText;
        
        /// <summary>
        /// Ignores progress once the component is inactive or the downloader is cleared. A ratio of
        /// 0.5 fills the circle halfway; the text reads downloaded MB, a slash, total MB, then the
        /// suffix.
        /// </summary>
        private void OnCurrDownloaderProgress(float ratio)
        {
            if (gameObject == null || !isActiveAndEnabled || currDownloader == null)
            {
                return;
            }
            
            view.circleBar.SetValue(ratio);

            var totalMb = UnitUtils.ConvertByteToMB(currDownloader.downEntity.totalBytes)
                          + "MB";
            var downedMb = UnitUtils.ConvertByteToMB(currDownloader.downEntity.downloadedBytesTemp) +
                           "MB";

            view.downloadingSizeTitle.text = downedMb + "/" + totalMb + mbText;
        }

        /// <summary>
        /// Queues every item whose chapter is Accessible or SemiBlocked and whose model is neither
        /// Exist nor Downloading; through AddDownloadItem the first one starts at once if nothing
        /// is running.
        /// </summary>
        public void DownloadAll()
        {
            if (!view)
            {
                return;
            }

            var vList = view.viewList;
            
            if (vList == null || vList.Count == 0)
            {
                return;
            }
            
            foreach (var l in vList)
            {
                if (l.model.chapter.accessibleMode != AccessibleMode.Accessible
                    && l.model.chapter.accessibleMode != AccessibleMode.SemiBlocked)
                {
                    continue;
                }
                
                if (l.model.existState.Value != VideoExistState.Exist
                    && l.model.existState.Value != VideoExistState.Downloading
                )
                {
                    AddDownloadItem(l.model);
                }
            }
        }

        /// <summary>
        /// Cancels every download before deleting, then deletes every chapter's videos, marks each
        /// model NotExist and shows a toast.
        /// </summary>
        public void DeletaAll()
        {
            CancelAll();

            foreach (var l in view.viewList)
            {
                DeleteItem(l.model);
            }
            
            Toast.ShowInfo(LangDm.ins.Lcl("files_deleted"), 3.5f);
        }

        /// <summary>
        /// Queued items leave the queue; the downloading item is stopped and its state refreshed.
        /// Items in other states are left as they are.
        /// </summary>
        public void CancelAll()
        {
            foreach (var l in view.viewList)
            {
                if (l.model.existState.Value == VideoExistState.OnQueue)
                {
                    RemoveDownloadItemOnQueue(l.model);
                }
                else
                {
                    if (l.model.existState.Value == VideoExistState.Downloading)
                    {
                        StopCurrentProgress();
                        l.model.UpdateExistState();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the local file of each unique video in the chapter, then sets the state to
        /// NotExist without checking again.
        /// </summary>
        public void DeleteItem(VideoDownloadListItemModel model)
        {
            foreach (var uniqVideo in model.chapter.GetUniqVideoModels())
            {
                LocalVideoUtils.DeleteVideo(uniqVideo.localFileInfo);
            }

            model.existState.Value = VideoExistState.NotExist;
        }

        /// <summary>
        /// The panel runs its own fade; the cover fades out over 0.4 seconds and is then
        /// deactivated.
        /// </summary>
        public void HideView()
        {
            view.HideView();

            if (coverImage)
            {
                coverImage.DOFade(0f, 0.4f).OnComplete(() => { coverImage.gameObject.SetActive(false); });
            }
        }

        /// <summary>
        /// Disposes the downloader only when a download is flagged as running.
        /// </summary>
        public void OnDestroy()
        {
            if (isDownloading == true)
            {
                ClearCurrDownloader();
            }
        }

        /// <summary>
        /// Deletes a leftover temp file if present, logging instead of throwing when that fails,
        /// then wires the buttons once after the panel's Start completes, without showing the
        /// panel.
        /// </summary>
        public void InitComp()
        {
            var f = GetTempFilePath();
            
            if (File.Exists(f))
            {
                try
                {
                    File.Delete(f);
                }
                catch (Exception e)
                {
                    Debug.Log("exc : " + e.Message);
                }
            }
            
            view.StartAsObservable()
                .Subscribe(x => { }, () =>
                {
                    if (!initBefore)
                    {
                        initBefore = true;
                        AddViewListeners();
                    }
                });
        }


        /// <summary>
        /// A fixed file name under Unity's persistentDataPath; InitComp deletes this file if it
        /// exists.
        /// </summary>
        public static string GetTempFilePath()
        {
            return System.IO.Path.Combine(Application.persistentDataPath, "bffr435.bk");
        }
    }
}
