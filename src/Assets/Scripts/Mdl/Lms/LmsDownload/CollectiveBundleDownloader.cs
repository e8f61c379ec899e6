/*
 * Manages a queue of asset bundles grouped into four collections, downloads them through the
 * inherited BundleDownloader, and reports progress on a control panel and, for scene requests, on
 * a splash preloader. PrepareDownloader queues every needed bundle in each group a scene uses, and
 * AddBundleGroupToDownload queues one whole group. While a download runs, both merge new bundles
 * into the live queue instead of starting over. PrepareDownloader moves the scene's own bundles to
 * the end of the queue, and when they have all arrived the caller gets SceneBundlesDownloaded
 * while the remaining bundles keep downloading. Initialize must run before any other call, because
 * every path indexes groupMap, and CallOnComplete reports at most one result to each registered
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using App.EvneMex;
using App.Comp;
using App.Core;
using App.Dm;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.App.Comp.RallarexUI.RallarexSplash;
using Assets.Scripts.Common.Core;
using TMPro;
using UniRx;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Mdl.Lms.LmsDownload
{
    /// <summary>
    /// Holds one download session at a time; currState decides whether a new request starts a fresh
    /// queue or is merged into the running one.
    /// </summary>
    public class CollectiveBundleDownloader : global::App.EvneMex.ResDownloader.BundleDownloader, ISingletion
    {
        #region members

        /// <summary>
        /// BundleGroupDm list with state informations are kept in dictionary
        /// </summary>
        public Dictionary<CollectiveBundleGroup, CollectiveBundleDownload.BundleGroupDm> groupMap;
        public CollectiveBundleDownload.BundleGroupDm currentGroupDm;

        /// <summary>
        /// Completion callback for the current request; CallOnComplete clears it after one call, so
        /// a later completion in the same session reports nothing.
        /// </summary>
        private Action<CollectiveBundleDownload.BDCompleteResult> onCompleteAct;
        private Action onErrorAct;
        private bool triggeredBySettingsPanel;
        private Action<SceneResDm> onSceneBundlesReady;


        /// <summary>
        /// Suffix appended to the panel's size label; it stays empty unless LangDm.IsUz was true
        /// during a PrepareDownloader call.
        /// </summary>
        private string sizeExtText = "";

        private CollectiveBundleDownload.BDControlPanelState __currState;

        /// <summary>
        /// Splash mediator refreshed by ShowPreloaderMedProgress; TriggerCancelProgress and
        /// DownloadErrorAccoured use it for scene requests, so it must have been fetched by then.
        /// </summary>
        private SplashMediator preloaderMed;

        /// <summary>
        /// The setter logs and raises onStateChanged only when the value actually changes, so
        /// assigning the same state twice notifies listeners once.
        /// </summary>
        public CollectiveBundleDownload.BDControlPanelState currState
        {
            get => __currState;
            set
            {
                if (__currState != value)
                {
                    __currState = value;
                    Debug.Log("collective down state " + __currState);
                    onStateChanged(value);
                }
            }
        }


        /// <summary>
        /// Starts with an empty handler so the setter can invoke it without a null check, even when
        /// nobody has subscribed.
        /// </summary>
        public event Action<CollectiveBundleDownload.BDControlPanelState> onStateChanged = (a) => { };

        private BundleDownloadControlPanel __panelView;
        /// <summary>
        /// Set by Initialize, so it stays null until Initialize has run.
        /// </summary>
        public static CollectiveBundleDownloader instance;

        public CollectiveBundleDownload.BDRegModel regDm;


        /// <summary>
        /// Filled once by InitBundleGroupsModel from the bundle manager; every queue built here is
        /// a filtered view of this list.
        /// </summary>
        public List<BundleResDm> sourceBundleList;
        /// <summary>
        /// The scene's required bundles still waiting in the queue; when OnBundleDownloaded empties
        /// it, the scene is reported ready.
        /// </summary>
        private List<BundleResDm> sceneBundleQueue = new List<BundleResDm>();
        /// <summary>
        /// Queue size in MB used in the panel's "downloaded/total" label; it is recomputed whenever
        /// bytes are added to totalBytes.
        /// </summary>
        private float totalMb;

        #endregion
 

        /// <summary>
        /// Starts in Idle so the first Prepare or Add call takes the fresh-queue branch.
        /// </summary>
        public CollectiveBundleDownloader():base()
        {
            currState = CollectiveBundleDownload.BDControlPanelState.Idle;
        }

        /// <summary>
        /// This method downloads all bundles of given scene. Also counts previous downloaded bundle but not counts nonneeded and inapp.
        /// </summary>
        ///<param name="_onComplete">OnComplete with parameter CollectiveBundleDownload.BDCompleteResult</param>
        ///<param name="triggeredBySettingsPanel">If this feature was triggered dircetly by settings panel make it true</param>
        /// <returns>DownloadPrepareResult</returns>
        public CollectiveBundleDownload.BDPrepareResult PrepareDownloader(SceneResDm _targetScene, Action<CollectiveBundleDownload.BDCompleteResult> _onComplete, bool triggeredBySettingsPanel = false)
        {
            // Resets the inherited flag on every request before anything is queued.
            tryForceLoadFromStreaming = false;
            var returnRes = CollectiveBundleDownload.BDPrepareResult.ContinueDownloading;
            this.triggeredBySettingsPanel = triggeredBySettingsPanel;
            this.onCompleteAct = _onComplete;
            this.sceneDm = _targetScene;
            // The scene's bundle data is initialised first, because the checks below read its
            // reqBundles list.
            _targetScene.InitSceneBundlesDm();

            // Lazy setup: the panel, the registration model and the group model are loaded on the
            // first request or after Destroy clears regDm.
            if (regDm ==null)
            {
                PrepareDownloaderDm();
            }

            if (LangDm.IsUz)
            {
                sizeExtText = " " + LangDm.ins.Lcl("tas_ix");
            }
            
            // A user whose registration model refuses use is stopped here, unless the request came
            // from the settings panel, which bypasses this check.
            if (!triggeredBySettingsPanel && !regDm.CanUse())
            {
                CallOnComplete(CollectiveBundleDownload.BDCompleteResult.UserBlockedBefore);
                return CollectiveBundleDownload.BDPrepareResult.UserBlockedBefore;
            }
            
            var reqBundles = _targetScene.reqBundles;
            // A null list ends preparation for every caller, because the checks after this one
            // read reqBundles.
            if(reqBundles == null)
            {
                CallOnComplete(CollectiveBundleDownload.BDCompleteResult.NoNeeded);
                return CollectiveBundleDownload.BDPrepareResult.NoNeeded;
            }
            
            // Counts only the scene's own bundles that still need a download and are not shipped
            // in the app; a settings-panel request continues even at zero.
            var needDownloadableCount = _targetScene.reqBundles.Where(x => x.needDownload && !x.inApp).Count();
            if (!triggeredBySettingsPanel && needDownloadableCount == 0)
            {
                CallOnComplete(CollectiveBundleDownload.BDCompleteResult.NoNeeded);
                return CollectiveBundleDownload.BDPrepareResult.NoNeeded;
            }
            
            
            // Offline is only an error when something actually has to be fetched.
            if (needDownloadableCount > 0 && Application.internetReachability == NetworkReachability.NotReachable)
            {
                MessageBoxMed.ShowAlert(LangDm.ins.Lcl("msg_no_internet_connection"));
                
                CallOnComplete(CollectiveBundleDownload.BDCompleteResult.NoInternetConnection);
                return CollectiveBundleDownload.BDPrepareResult.ConnectionError;
            }

            // No session is running, so counters are zeroed and a fresh queue is built; any other
            // state falls through to the merge branch.
            if ((currState == CollectiveBundleDownload.BDControlPanelState.DownloadComplete ||
                currState == CollectiveBundleDownload.BDControlPanelState.Canceled ||
                currState == CollectiveBundleDownload.BDControlPanelState.Idle) )
            {
				totalBytes = 0;
                downloadedBytesTemp = 0;
                totalBytes = 0;
                downloadedBytes = 0;
                lastByteValue = 0;
                
                disposables = new CompositeDisposable();

                var _targetGroups = GetTargetGroups(_targetScene);
                // Queues every needed bundle from every group the scene touches, not just the
                // scene's own bundles; for example, if a scene needs one Games bundle, all pending
                // Games bundles are queued.
                var tempList = sourceBundleList.Where(x => x.needDownload && !x.inApp && _targetGroups.Contains(x.bundleGroup)).ToList();
                que = new SmQueue<BundleResDm>(tempList);
                // An empty queue closes the session at once as DownloadComplete, so the next
                // request starts fresh again.
                if (que.Count == 0)
                {
                    currState = CollectiveBundleDownload.BDControlPanelState.DownloadComplete;
                    CallOnComplete(CollectiveBundleDownload.BDCompleteResult.NoNeeded);
                    return CollectiveBundleDownload.BDPrepareResult.NoNeeded;
                }
                // Sizes are summed as long before the cast to ulong; for example, bundles of
                // 10,485,760 and 5,242,880 bytes give a totalBytes of 15,728,640.
                long totalQueue = que.source.Sum((x => (long)x.size));
                totalBytes = (ulong)totalQueue;
                var mb = UnitUtils.ConvertByteToMB(totalQueue);
                totalMb = mb;

                // A settings-panel request starts at once with no confirmation dialog.
                if (triggeredBySettingsPanel)
                {
                    PutSceneBundlesForward();
                    StartDownload();
                    returnRes = CollectiveBundleDownload.BDPrepareResult.DownloadStarted;
                }
                else
                {

                    
                    var toastMsg = LangDm.ins.Lcl("cbd_start_confirmation_0", "_SIZE_", mb.ToString());

                    // Shared by the "yes" answer and the Wi-Fi path; it reorders the scene bundles
                    // before starting so they are fetched as a block at the end of the queue.
                    System.Action callBackRef = () =>
                    {
                        PutSceneBundlesForward();
                        StartDownload();
                        returnRes = CollectiveBundleDownload.BDPrepareResult.DownloadStarted;
                    };
                    // This total covers all pending bundles in every group, and it is offered as
                    // the third option on mobile data.
                    List<BundleResDm> tempListAll = sourceBundleList.Where(x => x.needDownload && !x.inApp).ToList();
                    long _sum = tempListAll.Sum((x => (long)x.size));
                    var strMb = UnitUtils.ConvertByteToMBLabelText((ulong) _sum);
                
                    // Only on mobile data does the user have to confirm; on Wi-Fi the download
                    // starts right away, and no other reachability value reaches this point with
                    // work to do.
                    if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                    {
                        var yes = LangDm.ins.Lcl("yes");
                        var no = LangDm.ins.Lcl("no");
                        var noNetUsageMsg = LangDm.ins.Lcl("down_download_all") + " (" + strMb + ")";
                        var opts = new string[] {yes,no,noNetUsageMsg};
                        // Option indexes follow the opts array: 0 means yes, 1 means no, and
                        // anything else means download everything.
                        MessageBoxMed.ShowCustomOpts(toastMsg, opts, index =>
                        {
                            // The returnRes assignments inside these callbacks change the returned
                            // value only if the dialog calls back before PrepareDownloader
                            // returns.
                            switch (index)
                            {   
                                case 0:
                                    callBackRef();
                                    return;
                                case 1:
                                    returnRes = CollectiveBundleDownload.BDPrepareResult.ComfirmationNotPassed;
                                    Toast.Show(LangDm.ins.Lcl("cbd_start_not_confirmed", "Uygulama dosyalarını indirmeden bu bölüme giremezsiniz."), 3,ToastType.MESSAGE);
                                    break;
                                default:
                                    // tumunu indir
                                    que = new SmQueue<BundleResDm>(tempListAll);
                                    PutSceneBundlesForward();
                                    var totalMb = UnitUtils.ConvertByteToMB(_sum);
                                    this.totalBytes = (ulong)_sum;
                                    this.totalMb = totalMb;
                                    StartDownload();
                                    returnRes = CollectiveBundleDownload.BDPrepareResult.DownloadStarted;
                                    break;
                            }
                        });
                    }
                    else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                    {
                        //on wifi use
                        callBackRef();
                    }
                }
            }
            else
            {
                // A session is active, so new bundles are merged into it; totals grow instead of
                // resetting, and downloaded bytes keep counting.
                var _targetGroups = GetTargetGroups(_targetScene);
                // Works on a copy of the current queue so the merged list can be wrapped in a new
                // SmQueue afterwards.
                var tempList = new List<BundleResDm>(que.source.ToArray());

                Debug.Log("kuyruk boyut : "+tempList.Count);
                
                // The bundle currently in flight (currITem) is excluded so it is not queued a
                // second time.
                List<BundleResDm> newFillableQue = sourceBundleList.Where(x => x.needDownload && !x.inApp && _targetGroups.Contains(x.bundleGroup) && x != currITem).ToList();
                
                if (newFillableQue.Count > 0)
                {
                    var cnt = 0;
                    ulong _addSize = 0;
                    foreach (var newQue in newFillableQue)
                    {
                        if (!tempList.Contains(newQue))
                        {
                            tempList.Add(newQue);
                            cnt++;
                            _addSize += newQue.size;
                            Debug.Log(newQue.name +" kuyuga eklendi  ...");
                        }
                        
                    }

                    // For example, with totalBytes at 100 MB and two new bundles of 20 MB and 30
                    // MB, totalBytes becomes 150 MB and the toast reports 50 MB.
                    if (cnt > 0)
                    {
                        totalBytes += _addSize;
                        var mb = UnitUtils.ConvertByteToMB(totalBytes);
                        totalMb = mb;
                        que =new SmQueue<BundleResDm>(tempList);
                        var strMb = UnitUtils.ConvertByteToMBLabelText( _addSize);
                        var msg = LangDm.ins.Lcl("bd_collective_new_group_append_desc", "_SIZE_", strMb);
                        Toast.Show(msg, 4,ToastType.MESSAGE);
                    }
                }
                // The splash is shown again and the scene's bundles are moved to the end even when
                // nothing new was added, because the scene may reuse bundles that are already
                // queued.
                ShowPreloaderMedProgress();
                __panelView.EmphasizeView();
                PutSceneBundlesForward();
                returnRes = CollectiveBundleDownload.BDPrepareResult.ContinueDownloading;
            }

            return returnRes;
        }


        /// <summary>
        /// Queues the pending bundles of one group without tying the request to a scene. Because
        /// sceneDm is set to null, every bundle is unloaded after download and the only completion
        /// reported is DownloadCompleted. groupName must be a key set by Initialize, or the
        /// groupMap lookup throws.
        /// </summary>
        public CollectiveBundleDownload.BDPrepareResult AddBundleGroupToDownload(CollectiveBundleGroup groupName,
            Action<CollectiveBundleDownload.BDCompleteResult> _onComplete = null,
            bool triggeredBySettingsPanel = false)
        {
            tryForceLoadFromStreaming = false;
            var returnRes = CollectiveBundleDownload.BDPrepareResult.ContinueDownloading;
            this.triggeredBySettingsPanel = triggeredBySettingsPanel;

            this.onCompleteAct = _onComplete;
            this.sceneDm = null;
            
            if (regDm ==null)
            {
                PrepareDownloaderDm();
            }
            
            var groupDm = groupMap[groupName];
            
            // The group's download list is refreshed before it is read, so bundles finished since
            // the last refresh are left out.
            groupDm.UpdateData();
            
            
            if (!triggeredBySettingsPanel && !regDm.CanUse())
            {
                CallOnComplete(CollectiveBundleDownload.BDCompleteResult.UserBlockedBefore);
                return CollectiveBundleDownload.BDPrepareResult.UserBlockedBefore;
            }

            if ((currState == CollectiveBundleDownload.BDControlPanelState.DownloadComplete ||
                 currState == CollectiveBundleDownload.BDControlPanelState.Canceled ||
                 currState == CollectiveBundleDownload.BDControlPanelState.Idle))
            {
				totalBytes = 0;
                downloadedBytesTemp = 0;
                totalBytes = 0;
                downloadedBytes = 0;
                lastByteValue = 0;
                
                disposables = new CompositeDisposable();
                var tempList = groupDm.downloadList;
                que = new SmQueue<BundleResDm>(tempList);
                if (que.Count == 0)
                {
                    currState = CollectiveBundleDownload.BDControlPanelState.DownloadComplete;
                    CallOnComplete(CollectiveBundleDownload.BDCompleteResult.NoNeeded);
                    return CollectiveBundleDownload.BDPrepareResult.NoNeeded;
                }

                long totalQueue = que.source.Sum((x => (long)x.size));
                totalBytes = (ulong) totalQueue;
                var mb = UnitUtils.ConvertByteToMB(totalQueue);
                totalMb = mb;
                if (triggeredBySettingsPanel)
                {
                    StartDownload();
                    returnRes = CollectiveBundleDownload.BDPrepareResult.DownloadStarted;
                }
                else
                {
                    var toastMsg = LangDm.ins.Lcl("cbd_start_confirmation_0", "_SIZE_", mb.ToString());

                    Action callBackRef = () =>
                    {
                        StartDownload();
                        returnRes = CollectiveBundleDownload.BDPrepareResult.DownloadStarted;
                    };
                    // On PC the confirmation dialog is skipped.
                    if (AlcConfig.isPc)
                    {
                        callBackRef();
                    }
                    else
                    {
                        MessageBoxMed.ShowYesNo(toastMsg, callBackRef,() =>
                        {
                            returnRes = CollectiveBundleDownload.BDPrepareResult.ComfirmationNotPassed;
                            Toast.Show(LangDm.ins.Lcl("cbd_start_not_confirmed", "Uygulama dosyalarını indirmeden bu bölüme giremezsiniz."), 3,ToastType.MESSAGE);
                        });
                    }
                }
            }
            else
            {
                // Merge path: unlike PrepareDownloader, this appends to que.source in place
                // instead of rebuilding the queue.
                var tempList = groupDm.downloadList;
                if (tempList.Count > 0)
                {
                    var cnt = 0;
                    ulong _addSize = 0;
                    foreach (var newQue in tempList)
                    {
                        if (!que.source.Contains(newQue))
                        {
                            que.source.Add(newQue);
                            cnt++;
                            _addSize += newQue.size;
                        }
                    }

                    if (cnt > 0)
                    {
                        totalBytes += _addSize;
                        var mb = UnitUtils.ConvertByteToMB(totalBytes);
                        totalMb = mb;

                        // The group is marked Waiting, because its bundles sit behind those
                        // already queued; TriggerCancelProgress later turns Waiting groups into
                        // Canceled.
                        groupDm.SetState(CollectiveBundleDownload.BDControlPanelState.Waiting);
                        var strMb = UnitUtils.ConvertByteToMBLabelText(_addSize);
                        var msg = LangDm.ins.Lcl("bd_collective_new_group_append_desc", "_SIZE_", strMb);
                        Toast.Show(msg, 4,ToastType.MESSAGE);
                    }
                }
                ShowPreloaderMedProgress();
                __panelView.EmphasizeView();
                returnRes = CollectiveBundleDownload.BDPrepareResult.ContinueDownloading;
            }

            return returnRes;
        }

        /// <summary>
        /// Collects the distinct groups of the scene's required bundles in first-seen order; for
        /// example, bundles in Lms, Common and Lms give [Lms, Common].
        /// </summary>
        private List<CollectiveBundleGroup> GetTargetGroups(SceneResDm targetScene)
        {
            var groups = new List<CollectiveBundleGroup>();
            foreach (var dm in targetScene.reqBundles)
            {
                var groupType = dm.bundleGroup;
                if (!groups.Contains(groupType))
                {
                    groups.Add(groupType);
                }
            }

            return groups;
        }

        /// <summary>
        /// Besides the base update, this moves the panel bar and label, and while scene bundles
        /// remain it advances the splash using its own byte counter.
        /// </summary>
        override protected void UpdateRatio(float ratio)
        {
            base.UpdateRatio(ratio);
            if (!__panelView)
            {
                return;
            }

            __panelView.ProgressTo(ratio);
            var mbText = UnitUtils.ConvertByteToMB(downloadedBytesTemp);
            // For example, with 12 MB downloaded of 40 MB the label reads "12MB/40MB" followed by
            // sizeExtText.
            var _sizeText = mbText + "MB/" + totalMb + "MB" + sizeExtText;
            __panelView.sizeText.text = _sizeText;

            if (!triggeredBySettingsPanel && sceneBundleQueue.Count > 0)
            {
                // Every deltaBytes reported while scene bundles remain is added; with 50 MB of
                // scene bundles, 10 MB received gives a splash ratio of 0.2.
                sceneBundlesBufferSize += deltaBytes;
                var _ratio = (float) sceneBundlesBufferSize / sceneBundlesTotalSize;
                preloaderMed?.ProgressTo(_ratio);
            }
        }

        /// <summary>
        /// Total bytes of the scene bundles found in the queue; PutSceneBundlesForward sets it and
        /// UpdateRatio divides by it.
        /// </summary>
        private ulong sceneBundlesTotalSize;
        /// <summary>
        /// Bytes counted toward the scene splash; PutSceneBundlesForward resets it to zero on each
        /// call.
        /// </summary>
        private ulong sceneBundlesBufferSize;

        /// <summary>
        /// Swaps each of the scene's required bundles that is present in que.source toward the end
        /// of the list, filling from the last index downward. For example, with [A,B,C,D] and a
        /// scene needing B and X, B swaps with D to give [A,D,C,B], X is skipped, and only B's size
        /// is counted. sceneDm must be non-null when this is called.
        /// </summary>
        private void PutSceneBundlesForward()
        {
            sceneBundleQueue = new List<BundleResDm>();
            int last = que.Count - 1;
            var _targetBundles = sceneDm.reqBundles;
            sceneBundlesTotalSize = 0;
            foreach (var tBundle in _targetBundles)
            {
                var _findedIndex = que.source.IndexOf(tBundle);
                if (_findedIndex > -1)
                {
                    var temp = que.source[last];
                    que.source[last] = tBundle;
                    que.source[_findedIndex] = temp;
                    last--;
                    sceneBundlesTotalSize += tBundle.size;
                    sceneBundleQueue.Add(tBundle);
                }
            }

            sceneBundlesBufferSize = 0;
        }

        #region PreparingData

        /// <summary>
        /// Looks up the panel under Alc.ins, including inactive children, or searches the scene
        /// when Alc.ins is missing, then reloads the registration model and the group data.
        /// </summary>
        public void PrepareDownloaderDm()
        {
            if (!__panelView)
            {
                if (Alc.ins)
                {
                    __panelView = Alc.ins.transform.GetComponentInChildren<BundleDownloadControlPanel>(true);
                }
                else
                {
                    __panelView = UnityEngine.Object.FindObjectOfType<BundleDownloadControlPanel>();
                }
            }

            regDm = CollectiveBundleDownload.BDRegModel.DeserializeModel();
            Debug.Log("regdm _ _ : " + regDm);
            InitBundleGroupsModel();
        }

        /// <summary>
        /// The bundle list and the group assignment are built only once; later calls only refresh
        /// each group's derived data through UpdateData.
        /// </summary>
        public void InitBundleGroupsModel()
        {
            if (sourceBundleList == null)
            {
                sourceBundleList = ResManager.ins.bundleManager.GetAvaibleBundles();
                int lenght = sourceBundleList.Count;
                for (int i = 0; i < lenght; i++)
                {
                    var bundle = sourceBundleList[i];
                    var group = GetTargetGroup(bundle);
                    
                    bundle.bundleGroup = group;
                    
                    // Every group that GetTargetGroup can return must already be in groupMap,
                    // which Initialize guarantees.
                    var gDm = groupMap[group];
                    if (!gDm.sourceList.Contains(bundle))
                    {
                        gDm.sourceList.Add(bundle);
                    }
                    
                }
            }

            foreach (KeyValuePair<CollectiveBundleGroup, CollectiveBundleDownload.BundleGroupDm> g in groupMap)
            {
                g.Value.UpdateData();
            }
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins; for example, a key containing
        /// both "lms_" and "elifba" goes to Elifba, and anything unmatched falls to Common.
        /// </summary>
        private CollectiveBundleGroup GetTargetGroup(BundleResDm dm)
        {

            if (dm.HasTag("eb") || dm.key.Contains("elifba") || dm.key.Contains("tecvid"))
            {
                return CollectiveBundleGroup.Elifba;
            }
            else if (dm.HasTag("game")|| dm.name.Contains("game_") || dm.name.Contains("_game"))
            {
                return CollectiveBundleGroup.Games;
            }
            else if (dm.key.Contains("lms_") || dm.key.Contains("_lms"))
            {
                return CollectiveBundleGroup.Lms;
            }

            return CollectiveBundleGroup.Common;
        }

        /// <summary>
        /// Cancelling is only offered while a download is running, and the user must confirm first.
        /// </summary>
        public void OnCancelBtnClick()
        {
            if (currState != CollectiveBundleDownload.BDControlPanelState.Downloading)
            {
                return;
            }

            var msgText = LangDm.ins.Lcl("cbd_cancel_confirmation_0", "Alim çocuk bölümlerini indirmeyi iptal etmek istiyor musunuz?");
            MessageBoxMed.ShowYesNo(msgText, () =>
            {
                TriggerCancelProgress();
                Toast.ShowInfo(LangDm.ins.Lcl("cbd_toast_1", "İndirme İşlemi İptal Edildi."), 3);
            },()=>{});
        }

        /// <summary>
        /// Stops the transfer, hides the panel and the scene splash, and marks every group that was
        /// Downloading or Waiting as Canceled, so the next request starts a fresh queue.
        /// </summary>
        private void TriggerCancelProgress()
        {
            currState = CollectiveBundleDownload.BDControlPanelState.Canceled;
            StopDownloading();
            __panelView.Hide(true);
            if (sceneDm!=null && !triggeredBySettingsPanel)
            {
                preloaderMed.HideSplash();
            }

            foreach (KeyValuePair<CollectiveBundleGroup, CollectiveBundleDownload.BundleGroupDm> dm in groupMap)
            {
                if (dm.Value.state == CollectiveBundleDownload.BDControlPanelState.Downloading ||
                    dm.Value.state == CollectiveBundleDownload.BDControlPanelState.Waiting)
                {
                    dm.Value.SetState(CollectiveBundleDownload.BDControlPanelState.Canceled);
                }

            }
        }

        #endregion

        /// <summary>
        /// Each result reaches the callback at most once, and clearing sceneDm makes later
        /// downloaded bundles take the unload path in OnBundleDownloaded.
        /// </summary>
        private void CallOnComplete(CollectiveBundleDownload.BDCompleteResult result)
        {
            onCompleteAct?.Invoke(result);
            onCompleteAct = null;
            onErrorAct = null;
            sceneDm = null;
        }
        #region BundleDownloader Methods
		

        /// <summary>
        /// The panel is reset and the state is set to Downloading before the base transfer starts,
        /// so requests arriving during the download take the merge branch.
        /// </summary>
        public override void StartDownload()
        {
            __panelView.Show(true);
            __panelView.ProgressTo(0);
            currState = CollectiveBundleDownload.BDControlPanelState.Downloading;
            ShowPreloaderMedProgress();
            base.StartDownload();
        }

        /// <summary>
        /// Only bundles that need a download and are not in the app are reported to their group;
        /// any others pass without notification.
        /// </summary>
        protected override void BundleItemWillDownload(BundleResDm bundleDm)
        {
            if (!bundleDm.inApp && bundleDm.needDownload)
            {
                groupMap[bundleDm.bundleGroup].WillBundleDownload(bundleDm);
            }
        }

        /// <summary>
        /// preloaderMed is always refreshed here, but the splash and its progress view are shown
        /// only for requests that did not come from the settings panel.
        /// </summary>
        private void ShowPreloaderMedProgress()
        {
            preloaderMed = ResManager.ins.bundleManager.GetSplashMed();
            if (!triggeredBySettingsPanel)
            {
                Alc.ins.ShowSplash(() => true, true);
                preloaderMed.ShowProgressView(false);
            }
        }


        /// <summary>
        /// When the scene completion has already fired, onCompleteAct is null by now, so
        /// AllBundlesDownload reaches only callers of AddBundleGroupToDownload or ones whose scene
        /// bundles were not yet reported.
        /// </summary>
        override protected void DownloadCompleted()
        {
            base.DownloadCompleted();
            currState = CollectiveBundleDownload.BDControlPanelState.DownloadComplete;

            MessageBoxMed.ins.HideView();
            if (!triggeredBySettingsPanel)
            {
                ResManager.ins.bundleManager.GetSplashMed().HideSplash();
            }

            Toast.Show(LangDm.ins.Lcl("download_completed"), 3, ToastType.MESSAGE);
            __panelView.Hide(true);
            CallOnComplete(CollectiveBundleDownload.BDCompleteResult.AllBundlesDownload);
        }
        
        /// <summary>
        /// After notifying the group, a scene bundle is removed from sceneBundleQueue, and the last
        /// one triggers the scene completion. Bundles the scene does not need are unloaded at once,
        /// and after that completion clears sceneDm, every later bundle is unloaded too.
        /// </summary>
        override protected void OnBundleDownloaded(BundleResDm _currITem)
        {
            base.OnBundleDownloaded(_currITem);

            groupMap[_currITem.bundleGroup].OnBundleDownloaded(_currITem);
            if (sceneDm!=null && sceneDm.reqBundles!=null)
            {
                if (sceneDm.reqBundles.Contains(_currITem))
                {
                    sceneBundleQueue.Remove(_currITem);
                    Debug.Log(_currITem.key + "  : elaman kuyruktan silindi" + sceneBundleQueue.Count());
                    if (sceneBundleQueue.Count() == 0)
                    {
                        SceneBundleDownloadCompleted();
                    }
                }
                else
                {
                    _currITem.UnloadBundle(true);
                }
            }
            else if (sceneDm==null)
            {
                _currITem.UnloadBundle(true);
            }
        }

        /// <summary>
        /// Releases the splash while the panel stays partly visible, because the rest of the queue
        /// keeps downloading.
        /// </summary>
        private void SceneBundleDownloadCompleted()
        {
            if (!triggeredBySettingsPanel)
            {
                Alc.ins.splashMed.HideSplash();
            }
            __panelView.SemiHide();
            CallOnComplete(CollectiveBundleDownload.BDCompleteResult.SceneBundlesDownloaded);
        }


        /// <summary>
        /// On a network error while on Wi-Fi, the registration flag is set and saved only once.
        /// When the device is offline, a non-empty queue is stopped and marked Canceled, but the
        /// group states are left unchanged.
        /// </summary>
        override protected void DownloadErrorAccoured(UnityWebRequest uwr)
        {
            base.DownloadErrorAccoured(uwr);
            if (uwr.isNetworkError)
            {
                if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    Debug.Log("memory error received................................");
                    if (!regDm.didMemoryErrorReceived)
                    {
                        regDm.didMemoryErrorReceived = true;
                        regDm.SerializeModel();
                    }
                }
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                if (que!=null && que.source.Count()>0)
                {
                    StopDownloading();
                    currState = CollectiveBundleDownload.BDControlPanelState.Canceled;
                }

                if (sceneDm != null)
                {
                    preloaderMed.HideView();
                }
                __panelView.Hide(true);
            }
        }

        /// <summary>
        /// Clearing regDm makes the next request run PrepareDownloaderDm again.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            this.sceneDm = null;
            this.onCompleteAct = null;
            this.onErrorAct = null;
            this.regDm = null;
        }

        #endregion BundleDownloader Methods

        /// <summary>
        /// Must run before any request: it sets instance and creates one entry for each of the four
        /// groups that GetTargetGroup can return, so the groupMap lookups elsewhere find their
        /// keys.
        /// </summary>
        public void Initialize()
        {
            instance = this;
            this.groupMap = new Dictionary<CollectiveBundleGroup, CollectiveBundleDownload.BundleGroupDm>();
            groupMap[CollectiveBundleGroup.Common]  = new CollectiveBundleDownload.BundleGroupDm(CollectiveBundleGroup.Common, LangDm.TLcl("down_bundles_common", "Genel Uygulama Paketlerini İndir"));
            groupMap[CollectiveBundleGroup.Lms]     = new CollectiveBundleDownload.BundleGroupDm(CollectiveBundleGroup.Lms, LangDm.TLcl("down_bundles_lms", "Eğitim Bölümleri Paketlerini İndir"));
            groupMap[CollectiveBundleGroup.Elifba]  = new CollectiveBundleDownload.BundleGroupDm(CollectiveBundleGroup.Elifba, LangDm.TLcl("down_bundles_elifba", "Elifba Paketleri"));
            groupMap[CollectiveBundleGroup.Games]   = new CollectiveBundleDownload.BundleGroupDm(CollectiveBundleGroup.Games, LangDm.TLcl("down_bundles_games", "Oyun Paketleri"));
        }
    }
}
