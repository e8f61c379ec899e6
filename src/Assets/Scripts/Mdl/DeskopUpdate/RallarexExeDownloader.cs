/*
 * Handles the desktop self-update. DeskopPatchChecker.Check sends the install id, release name and
 * platform to the patch-check URL. When the reply names an install URL, it asks the user, then
 * either runs an installer that is already downloaded or opens the settings window's download
 * panel and runs StartDownload as a coroutine on Rallarex.ins once the panel's show animation
 * ends. StartDownload writes to a side file, reports progress to RallarexExeLoadingView, and on
 * success renames the file and launches it through ExeRunner, which quits the app. The view's
 * cancel button reaches the running checker through the static current field.
 */
using System.Collections;
using UnityEngine.Networking;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using App.Comp;
using Assets.Scripts.App.Dm.Cookies;
using Assets.Scripts.App.Dm.DirDm;
using Assets.Scripts.Common.Log;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Mdl.SettingsWindow;
using Assets.Scripts.Mdl.SettingsWindow.subPanels;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.Mdl.DeskopUpdate
{

    public class RallarexExeDownloader
    {
        
    }

    /// <summary>
    /// Progress panel for the installer download; DeskopPatchChecker finds it under the settings
    /// view and drives it through the OnDownload calls and OnProgress.
    /// </summary>
    public class RallarexExeLoadingView : MonoBehaviour, IRallarexSWSubPanelComp
    {
        public Text pleaseWaitText;
        public Text sizeText;
        public Text statusText;
        public Button cancelButton;
        public RectTransform rect;

        /// <summary>
        /// The total size label and the optional suffix are computed once in OnDownloadStart and
        /// reused by every OnProgress call.
        /// </summary>
        string mbTotalText;
        private string txText;

        void Awake()
        {
    
           
        }
        

        public void OnDownloadStart(AppPatchInfoVm reqResultModel)
        {
            statusText.gameObject.SetActive(true);
            pleaseWaitText.gameObject.SetActive(true);
            
            var _statusText = global::App.Dm.LangDm.ins.Lcl("new_version_is_downloading");
            statusText.text = _statusText;

            // The bar grows through its x scale from 0 to 1; OnProgress later sets the scale to
            // the ratio, so 0.37 draws the bar at 37% of its width.
            rect.localScale = new Vector3(0,1f,1f);
            mbTotalText = UnitUtils.ConvertByteToMBLabelText((ulong)reqResultModel.fileSize);

            txText = "";
            // When LangDm.IsUz is set, a space and the localized tas_ix text are appended to every
            // size label.
            if (global::App.Dm.LangDm.IsUz)
            {
                txText = " " + global::App.Dm.LangDm.ins.Lcl("tas_ix");
            }
        }

        public void OnDownloadError()
        {
            string _statusText = global::App.Dm.LangDm.ins.Lcl("updateDownloadErrorAlert");
            statusText.text = _statusText;
            pleaseWaitText.gameObject.SetActive(false);
        }

        public void OnDownloadCancel()
        {
            var _statusText = global::App.Dm.LangDm.ins.Lcl("download_canceled");
            statusText.text = _statusText;
            pleaseWaitText.gameObject.SetActive(false);
        }

        public void OnDownloadCompleted()
        {
            string _statusText = global::App.Dm.LangDm.ins.Lcl("download_completed");
            statusText.text = _statusText;
            
            pleaseWaitText.gameObject.SetActive(false);
        }


        public void OnProgress(float ratio, ulong downloadedBytesTemp, float totalBytes)
        {
            // The ratio comes from the reported file size, so a file larger than announced could
            // pass 1; clamping keeps the bar within its full width.
            ratio = Mathf.Clamp01(ratio);

            rect.localScale = new Vector3(ratio, 1f, 1f);
            
            var ulongLabel = UnitUtils.ConvertByteToMBLabelText(downloadedBytesTemp);

           

            var finalText = ulongLabel + " / " +  mbTotalText + txText;
            UnityEngine.Debug.Log(finalText);
            sizeText.text = finalText;
            

        }
        /// <summary>
        /// Both texts stay hidden until a download starts. The cancel button only raises a flag
        /// that the download loop polls, and it does nothing when no checker has run Check.
        /// </summary>
        public void InitComp()
        {
			
            statusText.gameObject.SetActive(false);
            pleaseWaitText.gameObject.SetActive(false);
			
			
            cancelButton.onClick.AddListener(() =>
            {
                DeskopPatchChecker.current?.CancelDownload();
            });
        }
    }

    /// <summary>
    /// Reply of the patch-check request. An empty installUrl means no update. fileSize is the
    /// expected byte count, used for the progress ratio and the total label.
    /// </summary>
    [Serializable]
    public class AppPatchInfoVm
    {
        public string installUrl;
        public string message;
        public string newVersion;
        public long fileSize;
    }

    public class DeskopPatchChecker
    {
        /// <summary>
        /// Becomes true when the user accepts the update prompt; this class never resets it.
        /// </summary>
        public static bool checkerActivated;
        private string writeRootFolder;
        AppPatchInfoVm reqResultModel;
        private string fileName;
        /// <summary>
        /// Number of accepted prompts for the current file name, kept in PlayerPrefs under that
        /// name.
        /// </summary>
        private int tryCount;

        RallarexSettingsWindowMed med;
        private string writePath;
        private string tempWritePath;
        private RallarexExeLoadingView targetView;
        private UnityWebRequest currentWebRequest;
        bool isCancellationRequested;
        public bool isDownloading;
        float totalBytes;
        /// <summary>
        /// lastByteValue is the request's byte count at the previous poll. downloadedBytesTemp sums
        /// the per-poll deltas of the running download. downloadedBytes holds the bytes of finished
        /// downloads, and downloadedBytesTemp falls back to it on cancel or error.
        /// </summary>
        ulong lastByteValue = 0;
        ulong downloadedBytesTemp = 0;
        ulong downloadedBytes = 0;

        /// <summary>
        /// The last checker that ran Check; the loading view's cancel button calls through it.
        /// </summary>
        public static DeskopPatchChecker current;
        private float lastRatio;

        /// <summary>
        /// Must run before StartDownload: it registers this instance as current and resets the
        /// counters and the cancel flag that the download loop reads.
        /// </summary>
        public void Check()
        {
            current = this;
            isDownloading = false;
            totalBytes = 0;
            lastByteValue = 0;

            isCancellationRequested = false;
            downloadedBytesTemp = 0;
            downloadedBytes = 0;
            lastRatio = 0;
            UnityEngine.Debug.Log("DeskopPatchChecker check baslıyor ..." + RallarexPreInitializer.instance.buildSettings.releaseName);

            WWWForm form = new WWWForm();
            form.AddField("installId", RallarexPlayerPrefs.dbKey);
            form.AddField("releaseName", RallarexPreInitializer.instance.buildSettings.releaseName);
            var runtimePlatform = Application.platform;
            // The editor on Windows reports itself as the Windows player, so checks from the
            // editor get the same reply as a built player.
            if (runtimePlatform == RuntimePlatform.WindowsEditor)
                runtimePlatform = RuntimePlatform.WindowsPlayer;
            form.AddField("runtimePlatform", (int)runtimePlatform);
            LisanceServiceHelper.DoGETAsy<AppPatchInfoVm>(RallarexUrlProvider.GetDeskopPatchCheckUrl(), (reqResult =>
            {
                if (reqResult != null && !string.IsNullOrEmpty(reqResult.installUrl))
                {
                    reqResultModel = reqResult;
                    // The last path segment becomes the local file name and the PlayerPrefs key;
                    // backslashes are normalized first, so a\b/setup.exe gives setup.exe.
                    fileName = reqResultModel.installUrl.Replace('\\', '/').Split('/').Last();
                    tryCount = PlayerPrefs.GetInt(fileName, 0);
                    // The prompt stops appearing after ten accepted attempts for the same file
                    // name; declining does not raise the count.
                    if (tryCount < 10)
                    {
                        ShowConfirmationAlert();
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("check result null");
                }
            }), form);
        }

        void ShowConfirmationAlert()
        {
            UnityEngine.Debug.Log(reqResultModel.message + reqResultModel.installUrl + " has req result ");
            
            MessageBoxMed.ShowYesNo(global::App.Dm.LangDm.ins.Lcl("hasUpdateAlert"), () =>
            {
                checkerActivated = true;
                // The target is the user's Downloads folder, with My Documents as the fallback
                // when that folder does not exist.
                writeRootFolder = Environment.ExpandEnvironmentVariables(@"%USERPROFILE%\Downloads");
                if (!Directory.Exists(writeRootFolder))
                {
                    writeRootFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                }

                // The attempt is counted and saved before any download, so it counts even if it
                // later fails or is canceled.
                tryCount++;
                PlayerPrefs.SetInt(fileName, tryCount);
                writePath = Path.Combine(writeRootFolder, fileName);
                // Data goes to a side file with _dwn appended and is renamed to writePath only
                // after a finished download, so an existing writePath is run directly instead of
                // being downloaded again. A stale side file is removed first, and a failed delete
                // is only logged.
                tempWritePath = writePath + "_dwn";
                if (File.Exists(tempWritePath))
                {
                    try
                    {
                        File.Delete(tempWritePath);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogError(e);
                    }
                }

                if (File.Exists(writePath))
                {
                    UnityEngine.Debug.Log(UnityEngine.Application.temporaryCachePath);
                    UnityEngine.Debug.Log(UnityEngine.Application.dataPath);
                    UnityEngine.Debug.Log(UnityEngine.Application.persistentDataPath);
                    ExeRunner.Run(writePath);
                }
                else
                {
                    med = global::App.EvneMex.Facade.ins.GetMediator<RallarexSettingsWindowMed>();
                    med.ShowAndActivateSubPanel("patch_download_panel");
                    // The download starts only after the panel's show animation finishes; the
                    // handler unsubscribes itself, so it fires once per opening.
                    med.GetView().OnShowAnimComplete += OnSettingsOpenAnimCompleted;
                }
            }, () =>
            {
                
            });
        }

        void OnSettingsOpenAnimCompleted()
		{
			med.GetView().OnShowAnimComplete -= OnSettingsOpenAnimCompleted;
			Rallarex.ins.StartCoroutine(StartDownload());
		}
		/// <summary>
		/// Polls the request once per frame until it finishes or CancelDownload is called, then
		/// handles exactly one of three outcomes: cancel, network or HTTP error, or success.
		/// </summary>
		public IEnumerator StartDownload()
        {
	        #region Download

            isDownloading = true;
            totalBytes = reqResultModel.fileSize;
            
            yield return new WaitForEndOfFrame();
			
            targetView = med.GetView().GetComponentInChildren<RallarexExeLoadingView>();
            targetView.OnDownloadStart(reqResultModel);
            String url = reqResultModel.installUrl;

            currentWebRequest = new UnityWebRequest(url);
            currentWebRequest.useHttpContinue = false;
            currentWebRequest.disposeDownloadHandlerOnDispose = true;

            var handler = new DownloadHandlerFile(tempWritePath);
            // Asks the handler to delete the partial file if the request is aborted.
            handler.removeFileOnAbort = true;
            currentWebRequest.downloadHandler = handler;
			
            UnityWebRequestAsyncOperation req = currentWebRequest.SendWebRequest();
            while (!req.isDone && !isCancellationRequested)
            {
                ulong currentByteValue = currentWebRequest.downloadedBytes;
                // This is the delta since the previous poll. Check reset lastByteValue to 0, so
                // the first poll counts everything received so far.
                var deltaBytes = currentByteValue - lastByteValue;
                lastByteValue = currentByteValue;
                downloadedBytesTemp += deltaBytes;

                float ratio = downloadedBytesTemp / totalBytes;

                // The ratio is rounded to two decimals and sent to the view only when it changes,
                // which limits updates to about a hundred; 5,300,000 of 10,000,000 bytes gives
                // 0.53.
                ratio = (float) System.Math.Round(ratio, 2);
                
                
                if (lastRatio != ratio)
                {
                    lastRatio = ratio;
					
                    UnityEngine.Debug.Log($"{downloadedBytesTemp} : {totalBytes}  indiriliyor ..." + ratio);
                    targetView.OnProgress(ratio,downloadedBytesTemp, totalBytes);
                }
                yield return null;
            }

            isDownloading = false;
			
            if (isCancellationRequested)
            {
                handler.Dispose();
                UnityEngine.Debug.Log("dispose edildi");
                yield return new WaitForEndOfFrame();
				
                currentWebRequest = null;
                // Progress falls back to the bytes of finished downloads, dropping this attempt's
                // count.
                downloadedBytesTemp = downloadedBytes;
                targetView.OnDownloadCancel();
                yield break;
            }
			
            if (currentWebRequest.isNetworkError || currentWebRequest.isHttpError)
            {
                targetView.OnDownloadError();
                UnityEngine.Debug.LogWarning(currentWebRequest.error);
                string _statusText;
                _statusText = global::App.Dm.LangDm.ins.Lcl("msg_down_net_error_occurred");
           
                // Editor runs also show the URL that failed.
                if (UnityEngine.Application.isEditor)
                {
                    _statusText += "\n" + url;
                }

                downloadedBytesTemp = downloadedBytes;
                MessageBoxMed.ShowAlert(_statusText);
                string sendTxt = "Video İndirilemedi";
				
                if (UnityEngine.Application.isEditor)
                {
                    sendTxt += " yol : " + url +  "  " + currentWebRequest.error;
                }

                currentWebRequest.Dispose();currentWebRequest = null;
                // The partial side file is removed so that a later attempt starts from nothing.
                if (File.Exists(tempWritePath))
                {
                    File.Delete(tempWritePath);
                }
            }
            else
            {
                handler.Dispose();
                currentWebRequest.Dispose();
                currentWebRequest = null;



				// One frame passes after the handler is disposed and before the file length is
				// read.
				yield return null;
                FileInfo  fi = new FileInfo(tempWritePath);
                long s = fi.Length; 
                downloadedBytes += (ulong)s;
                downloadedBytesTemp = downloadedBytes;
                // A result under 40000 bytes ends the coroutine here. The side file is left in
                // place, nothing is moved or run, and the view keeps its downloading text.
                if (fi.Length < 40000)
                {
                    yield break;
                }
                // Any exception from the rename or the launch is reported with the disk space
                // alert.
                try
                {
                    File.Move(tempWritePath,writePath);
                    targetView.OnDownloadCompleted();
                    ExeRunner.Run(writePath);                    
                }
                catch (Exception e)
                {
                        UnityEngine.Debug.LogWarning(e);
                        MessageBoxMed.ShowAlert(global::App.Dm.LangDm.ins.Lcl("msg_please_be_sure_empty_disc_space"));
                }
            }
            #endregion
        }
        
		/// <summary>
		/// Only sets the flag. The loop in StartDownload sees it on its next frame, disposes the
		/// handler and shows the canceled state.
		/// </summary>
		public void CancelDownload()
		{
			isCancellationRequested = true;
		}
    }

    /// <summary>
    /// Launches an installer and then quits the app.
    /// </summary>
    public class ExeRunner
    {
        public static void Run(string path)
        {
            try
            {
                // If Start throws, the exception is only logged, and cookies are neither saved nor
                // is the app quit; otherwise cookies are saved before Application.Quit.
                Process proc = new Process() { StartInfo = { FileName = path } };
                proc.Start();
                global::App.Dm.AlcCookies.ins.SaveAll();
                Application.Quit();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e);
            }
        }
    }
}
