/*
 * Compares the downloaded resource set with the server's and brings it up to date. Initialize
 * parses the local resource tree. It then either marks the controller ready at once or, when local
 * files are absent or flagged missing, waits for connectivity and runs CheckVersion itself.
 * ExclusiveTriggerCheckVersion starts the same check on demand. CheckVersion sends the app's
 * parameters to the version URL, and OnGetActReady decides whether to fetch the remote RsFile.xml.
 * DownloadResXml then compares that file with the local tree, downloads the differing files and
 * writes the new RsFile. Once the server answers or the check is skipped for lack of internet, the
 * flow ends in RVCGoOnAction, directly or through GoOn completing the state subject; callers poll
 * IsReady and progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using App.EvneMex.ResDownloader;
using App.Core;
using App.Dm;
using Assets.Scripts.App.EvneMex.Helpers.versionDm;
using Assets.Scripts.App.Comp.Notifier;
using Assets.Scripts.App.Dm.DirDm;
using Assets.Scripts.App.Dm.Serializable;
using Assets.Scripts.Common.Log;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;


namespace App.EvneMex.Helpers
{

    public class ResVersionController : IAsySingletion
    {
        /// <summary>
        /// Created per check. Its onNext records the state, and its completion runs RVCGoOnAction,
        /// which is how GoOn finishes a check.
        /// </summary>
        private Subject<RVCState> observable;

        /// <summary>
        /// Static, so they outlive DestroyDm and Destroy. localResVersion moves to the remote
        /// version only after a full download writes the new RsFile. serverResVersion is set from
        /// each successful server reply.
        /// </summary>
        public static string localResVersion;
        public static string serverResVersion;
        
        private FileResTreeDm localData;
        private FileResTreeDm remoteData;
        
        private bool _isReady = false;
        private RVCState currState = RVCState.Idle;
        private FileResDownloader fileDownloader = null;
        private float _progress = 0.0f;
        private UpdateReqResultModel updateReqResultModel = null;
        private string _resXmlPath = null;
        /// <summary>
        /// Set by the first CheckVersion that gets past the null check. Nothing in this class
        /// resets it, so an instance queries the server at most once.
        /// </summary>
        private bool versionCheckBefore = false;
        
        public static ResVersionController instance;

        /// <summary>
        /// True only on the Initialize path that downloads before start-up continues. It sends
        /// download progress to the splash view and makes GoOn hide that view.
        /// </summary>
        private bool onImmediateDownloadProgress;
        
        private void CheckVersion()
        {
            // localData is null after DestroyDm, so a call after a finished check returns here
            // without invoking the pending callback or touching the ready state.
            if (localData == null)
            {
                
                Debug.Log("*version control return ediliyor ... (local data yok)");
                return;
            }
            
            Debug.Log("*******************************************************version control ediliyor... 0");
            
            if (versionCheckBefore)
            {
                // version kontrolune girmeyecek, GoOn() yapılmasına neden olmak man yok
                // cünkü tutali sorgunun sonucunda o zaten GoOn() yaptı
                _onCheckComplete = null;
                return;
            }
            Debug.Log("*******************************************************version control ediliyor... 1");
            versionCheckBefore = true;
            // This uses the onNext and onCompleted overload, so completing the subject later in
            // GoOn calls RVCGoOnAction.
            observable = new Subject<RVCState>();
            observable.Subscribe(VersionNextHandler, RVCGoOnAction);
            observable.OnNext(RVCState.Idle);

            var bodyVars = GetUpdateApiParams();

            observable.OnNext(RVCState.VersionChecking);

            string updateUrl = RallarexUrlProvider.GetVersionCheckUrl();
            Debug.Log("check url " + updateUrl);
            Debug.Log("api params");
            Debug.Log(bodyVars);

                // The reply is handled by OnGetActReady, which also copes with a null model.
                LisanceServiceHelper.DoGETAsy<UpdateReqResultModel>(updateUrl, OnGetActReady, bodyVars, NeedImmediateDownload());

        }

        /// <summary>
        /// The resource version falls back from the parsed local tree to the static localResVersion
        /// and then to 0, so an install with no version reports 0. Enum values such as language and
        /// platform are sent as integers.
        /// </summary>
        public WWWForm GetUpdateApiParams()
        {
            WWWForm bodyVars = new WWWForm();

            string lastResVersion;

            if (localData != null && localData.version != null)
                lastResVersion = localData.version;
            else
                lastResVersion = localResVersion;

            if (string.IsNullOrEmpty(lastResVersion))
                lastResVersion = "0";

            bodyVars.AddField("resVersion", lastResVersion);
            bodyVars.AddField("appVersion", Application.version);
            bodyVars.AddField("lang", (int) LangDm.GetLang());
            bodyVars.AddField("defLang", (int) RallarexConfig.buildSettings.primartLanguage);
            bodyVars.AddField("relName", RallarexConfig.buildSettings.releaseName);
            bodyVars.AddField("platform", (int) Application.platform);
            bodyVars.AddField("uniqueIdentifier", GetUniqueIdentifier());
            bodyVars.AddField("dbKey", PlayerPrefs.GetInt("db_key", 0));

            bodyVars.AddField("buildKey", RallarexConfig.buildSettings.buildKey + "xx");
            bodyVars.AddField("publishType", (int) RallarexConfig.buildSettings.publishType);

            return bodyVars;
        }

        /// <summary>
        /// A supported device identifier is hashed with SHA-256 on every call. Without one, a hash
        /// of a random 32-character string is created once and stored under the ubq_ir PlayerPrefs
        /// key, so later runs return the same value.
        /// </summary>
        public static string GetUniqueIdentifier()
        {
            if (SystemInfo.unsupportedIdentifier != SystemInfo.deviceUniqueIdentifier)
                return FastCipher.ComputeSha256Hash(SystemInfo.deviceUniqueIdentifier);

            var savedId = PlayerPrefs.GetString("ubq_ir", null);
            if (savedId == null)
            {
                string newUniqueId =
                    Assets.Scripts.Common.Utils.FastCipher
                        .ComputeSha256Hash(StringUtils.MakeRandomString(32));
                PlayerPrefs.SetString("ubq_ir", newUniqueId);
                return newUniqueId;
            }
            else
            {
                return savedId;
            }
        }

        private void OnGetActReady(UpdateReqResultModel _model)
        {
            updateReqResultModel = _model;

            // On a failed or null reply, an install that still needs files and has internet falls
            // back to the build's default config. It then fetches RsFile.xml from baseAppDataUrl,
            // the build's dataVersion and StreamingAssets/Xml. Otherwise the app proceeds with
            // what it has.
            if (_model == null || _model.isFail)
            {
                Debug.Log("sunucu request işleme hatası.. ");
                // check internet connectivity
                if (NeedImmediateDownload() && Application.internetReachability != NetworkReachability.NotReachable)
                {
                    var debugConfig = RallarexPreInitializer.instance.buildSettings.CreateDefaultAppConfig();
                    AppSettings.ins.OverrideSettings(debugConfig);
                     _resXmlPath =
                        debugConfig.baseAppDataUrl + "/" + RallarexPreInitializer.instance.buildSettings.dataVersion +
                        "/StreamingAssets/Xml/RsFile.xml";
                    
                    Observable.FromCoroutine(DownloadResXml).Subscribe();
                    
                    _onCheckComplete = null; // GoOn() yapılması gerekmiyor - GoOn ancak dosyalara baktıktan sonra yapılıyor
                }
                else
                {
                    _onCheckComplete = null;
                    RVCGoOnAction();
                }
            }
            else
            {

                // May be null or empty; DownloadResXml then builds the URL from the resource
                // version.
                _resXmlPath = _model.resXmlPath;

                // config gelirse defaultları override edebilmesi lazım
                if (_model.config != null)
                    AppSettings.ins.OverrideSettings(_model.config);

                serverResVersion = _model.resVersion;

                RallarexCookies.ins.GetData<AppCookieDm>();

                // Logs the bundle path; the config may be null.
                Debug.Log("bundle path " + _model.config?.bundleBaseUrl);

                Debug.Log("xvers; " + serverResVersion + " : " + localData.version);

                Assets.Scripts.App.Dm.Cookies.AlcPlayerPrefs.dbKey = _model.dbKey;
                // Stores only the day of the month, 1 to 31, not a full date.
                PlayerPrefs.SetInt("last_update_check_day", DateTime.Now.Day);
                
                if (updateReqResultModel.resUpdateAvaible)
                {
                    var needResDownload = true;

                    // When the local set is complete, a download happens only for a newer server
                    // version. For example, server 1.3 over local 1.2 downloads, while 1.2 against
                    // 1.2 does not. With local files absent or flagged missing, it always
                    // downloads.
                    if (localData.hasLocalFiles && !FileResTreeDm.hasMissingFile)
                    {
                        needResDownload = ResVersionController.IsGreaterVersion(updateReqResultModel.resVersion,
                                                     localData.version);
                    }

                    // On the download paths _onCheckComplete is cleared without being invoked, so
                    // the caller's callback runs only when no download is needed.
                    if (needResDownload)
                    {
                        Observable.FromCoroutine(DownloadResXml).Subscribe();
                        _onCheckComplete = null;
                    }
                    else
                    {
                        _onCheckComplete?.Invoke();
                        _onCheckComplete = null;
                        RVCGoOnAction();
                    }
                }
                else
                {
                    _onCheckComplete?.Invoke();
                    _onCheckComplete = null;
                    RVCGoOnAction();
                }
            }
        }

        private void GoOn()
        {
            Debug.Log("resversion controller go on action.....................");

            // Only the start-up flow shows the splash progress in this class, so only that flow
            // hides it here.
            if (onImmediateDownloadProgress)
            {
                Rallarex.ins.splashMed.HideProgressView(true);
            }
            
            // Completion is delayed by 10 frames. Completing the subject triggers RVCGoOnAction
            // through the subscription made in CheckVersion.
            Observable.TimerFrame(10).Subscribe(_ =>
            {
                observable.OnCompleted();
            });

        }

        IEnumerator DownloadResXml()
        {
            observable.OnNext(RVCState.XmlDownloading);
            
            string remoteXmlPath = _resXmlPath;
            string _resVersion;

            // The version comes from the server reply when it succeeded, otherwise from the
            // build's dataVersion. It feeds both the RsFile URL fallback and the file downloader.
            if (updateReqResultModel != null && !updateReqResultModel.isFail)
            {
                _resVersion = updateReqResultModel.resVersion;
            }
            else
            {
                _resVersion = RallarexPreInitializer.instance.buildSettings.dataVersion;
            }

            
            if (string.IsNullOrWhiteSpace(remoteXmlPath))
            {
                remoteXmlPath = RallarexUrlProvider
                    .GetResourcePath("Xml/RsFile.xml", _resVersion);
            }

            Debug.Log("res xml download ediliyor ... " +remoteXmlPath);

            UnityWebRequest req = UnityWebRequest.Get(remoteXmlPath);
            yield return req.SendWebRequest();
            // A failed fetch shows an error toast and still finishes the check, leaving local
            // resources and localResVersion unchanged.
            if (req.isNetworkError || req.isHttpError)
            {
                //error
                Debug.Log(req.error);
                RallarexLogger.Error("güncelleme veri dosyası indirilemedi : " + remoteXmlPath);
                Toast.Show(LangDm.TLcl("msg_down_error_occurred", "Dosya indirme hatası !"), 6, ToastType.ERROR); // show toast message
                GoOn();
            }
            else
            {
                //succ
                Debug.Log("remote RsFile dosyası indirildi");
                var responseText = req.downloadHandler.text;
                responseText = XmlUtils.RemoveMarkUTF8(responseText);

   
                remoteData = new FileResTreeDm();
                remoteData.ParseXml(responseText);

                observable.OnNext(RVCState.XmlComparing);
                var compare = new ResXmlComparer();
                var compared = compare.CompareResDm(localData, remoteData);
                // Runs only after every file has downloaded and the temp files are renamed, so the
                // new RsFile is written once the files it lists are in place.
                System.Action writeResAction = () =>
                {
                    PerResIO.WriteXml(responseText, "RsFile", "");
                    FileResTreeDm.hasMissingFile = false;
                    
                    
                    localResVersion = remoteData.version;
                };

                if (compared.hasFileItems)
                {
                    observable.OnNext(RVCState.UpdateStarted);
                    fileDownloader = new FileResDownloader(_resVersion);
                    // Progress values go to _progress and, during the start-up download, to the
                    // splash bar. An error ends the check without writing RsFile, so the next
                    // check still sees the old local version.
                    fileDownloader.progress
                        .Subscribe(k =>
                        {
                            _progress = k;
                            if (onImmediateDownloadProgress)
                            {
                                Rallarex.ins.splashMed.ProgressTo((k));
                            }
                            
                        }, exc =>
                        {
                            GoOn();
                        }, () =>
                        {
                            fileDownloader.RenameTempFiles();
                            writeResAction();
                            GoOn();
                        });

                    fileDownloader.SetFiles(compared.fileList);
                }
                else
                {
                    Debug.Log("yeni xml de indirilecek node bulunamadı");
                    // When nothing differs, the remote RsFile is not written and localResVersion
                    // stays as it was.
                    GoOn();
                }
            }
        }
        
        /// <summary>
        /// Compares dot-separated numeric fragments from left to right, treating missing fragments
        /// as 0. For example, 1.2.1 over 1.2 is true because 1 beats 0 in the third place, and 1.2
        /// against 1.10 is false because 2 is less than 10. Equal versions give false. Both strings
        /// must be non-null, and each fragment must parse as Int16: a non-numeric one throws
        /// FormatException, and one above 32767 throws OverflowException.
        /// </summary>
        public static bool IsGreaterVersion(string newVersion, string oldVersion)
        {
            string[] newVerArr = newVersion.Split(new char[]{'.'});
            string[] oldVerArr = oldVersion.Split(new char[]{'.'});
            
            var maxLength = Math.Max(newVerArr.Length, oldVerArr.Length);
            for (int i = 0; i < maxLength; i++)
            {
                // make sure as 0 if no version fragment is
                Int16 newVerFrag = 0;
                Int16 oldVerFrag = 0;
                if (i < newVerArr.Length)
                    newVerFrag = Convert.ToInt16(newVerArr[i]);
                
                if (i < oldVerArr.Length)
                    oldVerFrag = Convert.ToInt16(oldVerArr[i]);
                
                if (newVerFrag != oldVerFrag)
                {
                    if (newVerFrag > oldVerFrag)
                    {
                        // newer
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            
            return false;
        }
        
        

        #region public

        /// <summary>
        /// Sets the static instance and reads the local resource tree. It then either starts the
        /// start-up download flow or reports ready with full progress straight away.
        /// </summary>
        public void Initialize()
        {
            instance = this;
            localData = new FileResTreeDm();
            localData.ParseLocalXml();

            localResVersion = localData.version;

            if (NeedImmediateDownload())
            {
                ImmediateDownloadAction();
            }
            else
            {
                Debug.Log("mover bypas oldu");
                _progress = 1.0f;
                _isReady = true;
            }
        }

        private void ImmediateDownloadAction()
        {
            Debug.Log("ImmediateDownloadAction->called");
            onImmediateDownloadProgress = true;
            Observable.FromCoroutine(ImmediateDownloadActionCorAct).Subscribe();
        }

        /// <summary>
        /// Waits in 5-second steps while there is no internet, keeping one toast with a fixed id in
        /// the build's primary language. It then dismisses the toast, shows the splash progress and
        /// runs the check.
        /// </summary>
        IEnumerator ImmediateDownloadActionCorAct()
        {
            var toastId = 123452;
            // internet loop
            while (Application.internetReachability == NetworkReachability.NotReachable)
            {
                var msg = "";
                if (RallarexPreInitializer.instance.buildSettings.primartLanguage == RallarexLang.uz)
                {
                    msg = "Internetga bog‘lanish imkoni yo‘q.";
                }
                else
                {
                    msg = "İnternet bağlantısı kurulamadı.";
                }
                ToastVm t = Toast.ShowOnce(msg, 150f, toastId, ToastType.WARNING);
                yield return new WaitForSeconds(5);
            }
            
            Toast.Dismiss(toastId);
            
            if (Rallarex.ins && Rallarex.ins.splashMed != null)
            {
                Rallarex.ins.splashMed.ShowProgressView();
            }
            
            CheckVersion();
        }

        private Action _onCheckComplete = null;
        /// <summary>
        /// The callback is kept until OnGetActReady decides. Without internet it is dropped
        /// uncalled and the controller is marked ready.
        /// </summary>
        public void ExclusiveTriggerCheckVersion(Action onCheckComplete)
        {
            _onCheckComplete = onCheckComplete;
            var connectionEnable = false;
            
            if(Application.internetReachability != NetworkReachability.NotReachable)
            {
                connectionEnable = true;
            }

            if (connectionEnable)
            {
                CheckVersion();
            }
            else
            {
                _onCheckComplete = null;
                RVCGoOnAction();
            }
        }
        
        /// <summary>
        /// Marks ready and releases the trees and downloader. The subject is disposed but its field
        /// is not cleared; only Destroy sets it to null.
        /// </summary>
        private void RVCGoOnAction()
        {
            Debug.Log("go on action trigger");
            _isReady = true;
            _progress = 1.0f;
            DestroyDm();
            
            if (observable != null)
            {
                observable.Dispose();
            }
        }

        private void DestroyDm()
        {
            if (localData != null)
            {
                localData.Destroy();
                localData = null;
            }

            if (remoteData != null)
            {
                remoteData.Destroy();
                remoteData = null;
            }

            if (fileDownloader != null)
            {
                fileDownloader.Destroy();
                fileDownloader = null;
            }
        }

        #endregion


        #region Events

        void VersionNextHandler(RVCState state)
        {
            currState = state;
        }

        #endregion

        #region getter setter
        public bool IsReady()
        {
            return _isReady;
        }

        public float progress()
        {
            return _progress;
        }

        /// <summary>
        /// Reads localData, so it must be called while the tree still exists, before DestroyDm or
        /// Destroy. It is true when the local tree has no files or the static missing-file flag is
        /// set.
        /// </summary>
        public bool NeedImmediateDownload()
        {
            if (!localData.hasLocalFiles || FileResTreeDm.hasMissingFile)
                return true;

            return false;
        }

        #endregion

        /// <summary>
        /// Does what DestroyDm does, and also disposes and clears the subject, the server reply and
        /// the static instance.
        /// </summary>
        public void Destroy()
        {
            if(observable != null)
            {
                observable.Dispose();
                observable = null;
            }
            instance = null;
            updateReqResultModel = null;
            
            if(localData != null)
            {
                localData.Destroy();
                localData = null;
            }

            if(remoteData != null)
            {
                remoteData.Destroy();
                remoteData = null;
            }

            if(fileDownloader != null)
            {
                fileDownloader.Destroy();
                fileDownloader = null;
            }
        }
        
    }
}
