/*
 * Builds and shows a list of downloadable chapters for the current LMS content tree, with one list
 * item per chapter, and shows a progress section while a chapter downloads. ShowView rebuilds the
 * list only when the panel was never built, is not the focused settings panel, or the data source
 * changed; otherwise it just fades in or becomes ready. The list icons come from the asset bundle
 * of the first chapter that has an icon file, and that bundle is loaded first when it is not in
 * memory. The paired VideoDownloadPanelMed drives the download calls (WillDownloadStart,
 * OnDownloadingBegin, DownloadCompleted, OnDownloadStop) and reads viewList and ViewReady to find
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using DG.Tweening;
using Lms.Dm;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.App.Comp.AlcUI.ProgresBar;
using Assets.Scripts.Mdl.SettingsWindow;
using App.Dm;

namespace Assets.Scripts.Mdl.Lms.LmsDownload
{
    public class VideoDownloadPanel : SmObservableTriggerBase
    {
        /// <summary>
        /// Set on the first rebuild in ShowView, so the first ShowView always builds the list.
        /// </summary>
        private bool initBefore = false;

        /// <summary>
        /// Template item: it is active only while clones are made in ShowView and is hidden again
        /// afterward.
        /// </summary>
        public VideoDownloadListViewItem listItemPrefab;

        public GameObject mainHolder;
        /// <summary>
        /// The list and progress sections share the panel: showing the progress section pulls the
        /// list's top edge down by the progress section's height.
        /// </summary>
        public GameObject PanelListSection;  
        public GameObject PanelProgressSection;
        public GameObject listItemsHolder;

        public Button closeButton;
        public Button cancelCurrButton;
        public Button downAllButton;
        public Button cancelAllButton;
        public Button deleteAllButton;

        public Text headerTitleText;
        public Text downloadingContentTitle;
        public Text downloadingStateLabel;
        public Text downloadingSizeTitle;

        public CircleProgressBar circleBar;

        /// <summary>
        /// Items built by the last rebuild; the mediator searches it by model and by chapter with
        /// SingleOrDefault, which throws if two items match.
        /// </summary>
        public List<VideoDownloadListViewItem> viewList;
        /// <summary>
        /// When true, ShowView slides the holder in from above and fades the canvas group in, and
        /// DownloadCompleted keeps the progress section visible with a close label.
        /// </summary>
        bool _standAlone = false;
        public  Image downloadingContentImg;

        public VideoDownloadPanelMed med;

        /// <summary>
        /// Becomes true only when goOnAfter has set the header, or at once when no rebuild is
        /// needed; the mediator's download coroutine polls it before looking up items.
        /// </summary>
        bool _isViewReady = false;

        /// <summary>
        /// Name of the LMS the list was last built for; a different name triggers a rebuild.
        /// </summary>
        LmsName currentLmsName;

        public UIScrollSnapComp scrollSnap;  
        public MimetoCircleLoading bundleProgress;

        public bool ViewReady()
        {
            return _isViewReady;
        }

        public void DestroyView()
        {
            
        }
        
        /// <summary>
        /// The panel counts as focused only when the settings window has recorded this panel's
        /// name; an unfocused panel is always rebuilt on ShowView.
        /// </summary>
        public bool IsFocusedPanel()
        {
            return AlcSettingsWindowMed.focusPanelName == "video_download_panel";
        }
        
        /// <summary>
        /// Reuses the list when it is built, focused and bound to the same data; otherwise it
        /// clears and rebuilds it. The bundle spinner shows at the start and is hidden once the
        /// header is set, or at the end when no rebuild happens.
        /// </summary>
        public void ShowView(LmsDataService refLmsDS)
        {
            var isF = IsFocusedPanel();
            
            bundleProgress.ShowView();

            bool needRrefreshAfterNav = false; 
            
            // A null refLmsDS always asks for a rebuild, so that the null fallback further down
            // is reached.
            if (LmsDataService.ins != null && LmsDataService.ins != refLmsDS)
            {
                // A service other than the shared instance means the list may show other data, so
                // it is rebuilt.
                needRrefreshAfterNav = true;
            }
            else if (refLmsDS == null || currentLmsName != refLmsDS.lmsName)
            {
                needRrefreshAfterNav = true;
            }
            
            var rect = mainHolder.GetComponent<RectTransform>();

            // Standalone mode parks the holder one full height up so that the later DOAnchorPosY
            // to 0 slides it into place.
            if (_standAlone)
            {
                var a = rect.anchoredPosition;
             
                a.y = rect.rect.height;
                rect.anchoredPosition = a;
            }
            
            if (!initBefore||!isF ||needRrefreshAfterNav)
            {
                initBefore = true;
                
                if (med == null)
                {
                    med = gameObject.GetComponent<VideoDownloadPanelMed>();
                }
                
                // Stays not ready until goOnAfter runs, which may come after an async bundle load
                // or a fade.
                _isViewReady = false;
                if (refLmsDS == null)
                {
                    // With no service, a fresh one is made and its content tree map is initialised
                    // before use.
                    refLmsDS = new LmsDataService();
                    refLmsDS.InitContentTreeMap();
                }

                if (refLmsDS.currChapter == null)
                {
                    // With no current chapter, the service is initialised with this fixed default
                    // LMS name.
                    var def = "masallar";
                    refLmsDS.InitLmsDm(def);
                }

                var lms = refLmsDS.treeDm;
                currentLmsName = refLmsDS.lmsName;

                // Destroys the previous items' GameObjects so that a rebuild does not stack
                // duplicate rows.
                ClearViewList();     
                viewList = new List<VideoDownloadListViewItem>();
                // GetRange over the full count copies the chapter list, so the lambdas below
                // iterate a snapshot rather than lms.chapters itself.
                var groups = lms.chapters.GetRange(0, lms.chapters.Count);
                
                BundleResDm bndle = null;
                
                // Only the first chapter with an icon file selects the bundle; the icons of all
                // chapters are later loaded from that one bundle by asset name.
                foreach (var g in groups)
                {
                    var ldata = g.ChapterParams();
                    
                    if (ldata != null)
                    {
                        var p = ldata.GetIconFile();
                        
                        if (p != null)
                        {
                            bndle = ResManager.ins.bundleManager.GetBundle(p.Value.bundleName);
                            break;
                        }
                    }
                }
                
                // With no bundle there are no icons to load, so the spinner is hidden at once.
                if (bndle != null)
                {
                    ResManager.ins.bundleManager.ClearTempBundles(bndle);
                }
                else
                {
                    bundleProgress.HideView();
                }
                
                // Last step of a rebuild: it marks the view ready, sets the header and hides the
                // spinner. If the header or spinner was destroyed it returns early, and the view
                // stays not ready.
                Action goOnAfter = () =>
                {
                    if (lms == null || !headerTitleText ||!bundleProgress) return;

                    _isViewReady = true;
                    
                    if (string.IsNullOrEmpty(lms.title))
                    {
                        Debug.Log("title bos");
                    }
                    
                    var lTitle = lms.title;
                    
                    // An empty title gives an empty header; otherwise the localized header is
                    // requested with the _NAME_ token and the title.
                    if (string.IsNullOrEmpty(lTitle))
                    {
                        lTitle = "";
                        headerTitleText.text = lTitle;
                    }
                    else
                    {
                        headerTitleText.text = 
                            LangDm.ins.Lcl("x_icerik_indirme_silme", "_NAME_", lTitle);
                    }
                    
                    bundleProgress.HideView();
                };   
                                    
                // Builds one item per chapter once the bundle is usable; it runs right away or as
                // the PrepareSingleBundle callback.
                Action ifBndleOnMem = () =>
                {
                    if (groups == null || !med) return;
                
                    listItemPrefab.gameObject.SetActive(true);
                    
                    foreach (var g in groups)
                    {
                        var ldata = g.ChapterParams();
          
                        var model = med.downItemModelFactory.GetModel(g);
                      
                        // Chapters without params or without an icon file get a null sprite.
                        var fl = ldata?.GetIconFile();

                        Sprite spr = null;
                        
                        if (fl != null)
                        {
                            // The icon is loaded by asset name from the single bundle found above.
                            spr = bndle.LoadAsset<Sprite>(fl.Value.name);
                        }
                        
                        // Passing false for worldPositionStays keeps the prefab's local layout
                        // under the holder.
                        var listItem = 
                            Instantiate(listItemPrefab, listItemsHolder.transform, false);
                        
                        listItem.gameObject.SetActive(true);
                        
                        listItem.InitItem(model, spr);
                      
                        viewList.Add(listItem);
                    }

                    if (viewList.Count == 0)
                    {
                        Debug.LogError("liste bos ");
                    }
                    
                    // The template is hidden again so it does not show as an extra row.
                    listItemPrefab.gameObject.SetActive(false);

                    // In standalone mode goOnAfter waits for the 1 second fade to end, while the
                    // slide runs alongside for 0.7 seconds.
                    if (_standAlone)
                    {
                        var canvG = GetComponent<CanvasGroup>();
                        
                        canvG.alpha = 0.0f;
                        DOTweenModuleUI.DOFade(canvG, 1f, 1.0f)
                            .OnComplete(() => { goOnAfter(); });
                            
                        DOTweenModuleUI.DOAnchorPosY(rect, 0f, 0.7f);
                        
                        return;
                    }
                
                    goOnAfter();
                };
                
                // With no bundle, or one already in memory, the items are built synchronously;
                // otherwise the bundle is prepared first and ShowView returns before the list
                // exists.
                if (bndle == null || bndle.onMemory)
                {
                    ifBndleOnMem();
                }
                else
                {
                    ResManager.ins.bundleManager.PrepareSingleBundle(bndle, ifBndleOnMem);
                }

                // Skips the trailing spinner hide, because goOnAfter hides it.
                return;
            }
            else if (_standAlone)
            {
                // No rebuild is needed: standalone mode fades in and becomes ready when the fade
                // ends; otherwise the view is ready at once.
                var canvG = GetComponent<CanvasGroup>();
                canvG.alpha = 0.0f;
                DOTweenModuleUI.DOFade(canvG, 1f, 1.0f)
                    .OnComplete(() => { _isViewReady = true; });
                
                DOTweenModuleUI.DOAnchorPosY(rect, 0f, 0.7f);
            }
            else
            {
                _isViewReady = true;
            }
            
          
            bundleProgress.HideView();
        }

        /// <summary>
        /// Called by the mediator whenever progress stops, whether by cancel or by error.
        /// </summary>
        public void OnDownloadStop()
        {
            HideProgressHolder();
        }

        /// <summary>
        /// Called when the mediator's isDownloading turns from false to true.
        /// </summary>
        public void OnDownloadingBegin()
        {
            ShowProgressHolder();

            if (downloadingStateLabel)
            {
                downloadingStateLabel.text = LangDm.ins.Lcl("files_are_downloading");
            }
        }


        /// <summary>
        /// download listel itemden icerik baslamadan once cagrılan method
        /// </summary>
        /// <param name="model"></param>
        public void WillDownloadStart(VideoDownloadListItemModel model)
        {
            // Does nothing while the panel is inactive, so the icon, title and scroll position
            // keep their last state.
            if (!gameObject || !gameObject.activeSelf)
            {
                return;
            }
            
            var b = viewList.SingleOrDefault(x => x.model == model);

            // The icon is copied only while the item's icon image is shown; otherwise the progress
            // icon is hidden.
            if (b != null && b.iconImage.isActiveAndEnabled)
            {
                var img = b.iconImage.sprite;

                downloadingContentImg.gameObject.SetActive(true);
                downloadingContentImg.sprite = img;
            }
            else
            {
                downloadingContentImg.gameObject.SetActive(false);
            }
            
            if (downloadingContentTitle)
            {
                downloadingContentTitle.text = model.chapter.groupDm.title;
            }

            // Snaps to the item only when the queue is empty at that moment; for an item 100 high
            // the offset passed is -50, half its height.
            if (b && med != null && med.que.Count() < 1)
            {
                var itemRt = (b.transform as RectTransform);
                float verticalOffsetPercentage = itemRt.rect.size.y * 0.5f;

                scrollSnap.SnapToLayoutY(itemRt, -verticalOffsetPercentage);  
            }
        }
        
        /// <summary>
        /// Standalone mode keeps the progress section visible, relabels the cancel button with the
        /// close text and shows the done message; otherwise the section is hidden. In both cases a
        /// toast shows the message for 3 seconds.
        /// </summary>
        public void DownloadCompleted()
        {
            string msg = LangDm.ins.Lcl("msg_download_completed");
            
            if (_standAlone)
            {
                cancelCurrButton.transform.GetComponentInChildren<Text>().text 
                    = LangDm.ins.Lcl("kapat");
                
                if (downloadingStateLabel)
                {
                    downloadingStateLabel.text = msg;     
                }
            }
            else
            {
                HideProgressHolder();
            }
            
            Toast.ShowInfo(msg, 3f);
        }


        /// <summary>
        /// Destroys the items' GameObjects but leaves the references in viewList; ShowView assigns
        /// a new list right after.
        /// </summary>
        void ClearViewList()
        {
            if (viewList == null) return;
            
            foreach (var l in viewList)
            {
                // Unity's overloaded bool check skips items that are already destroyed.
                if (l)
                {
                    Destroy(l.gameObject);
                }
            }
        }
        
        /// <summary>
        /// Fades out and slides the holder up by its height over 1 second, then deactivates the
        /// GameObject, so a later show must reactivate it, as the mediator's ShowView does.
        /// </summary>
        public void HideView()
        {
            var canvG = GetComponent<CanvasGroup>();

            var t1 = DOTweenModuleUI.DOFade(canvG, 0f, 1f);
            
            var rect = mainHolder.GetComponent<RectTransform>();
              
           
            DOTweenModuleUI.DOAnchorPosY(rect, rect.rect.height, 1f);
            
            t1.OnComplete(() =>
            {
                this.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Shows the progress section and shrinks the list from the top by the section height plus
        /// 6. For example, a section 120 high sets the list's offsetMax.y to -126 with zero
        /// duration.
        /// </summary>
        void ShowProgressHolder()
        {
            PanelProgressSection.gameObject.SetActive(true);
            
            var holder = PanelListSection.GetComponent<RectTransform>();
            float height = (PanelProgressSection.transform as RectTransform).rect.height + 6f;
            
            holder.DO_OffsetMax_Y(-1 * height, 0f);
                
            var cv = PanelProgressSection.GetComponent<CanvasGroup>();

            // Fades in only when the section is not already fully visible, so repeated calls don't
            // flicker.
            if (cv.alpha != 1)
            {
                cv.alpha = 0.0f;
                DOTweenModuleUI.DOFade(cv, 1f, 0.5f);
            }
            else
            {
                cv.alpha = 1f;
            }
        }

        /// <summary>
        /// Resets the list's top offset to 0 at once, then fades the progress section out over 0.3
        /// seconds and deactivates it when the fade ends.
        /// </summary>
        void HideProgressHolder()
        {
            var holder = PanelListSection.GetComponent<RectTransform>();

            var offset = 0;

            holder.DO_OffsetMax_Y(offset, 0f);

            var t1 = 
                DOTweenModuleUI.DOFade(
                    PanelProgressSection.GetComponent<CanvasGroup>(), 0f, 0.3f);
            
            t1.OnComplete(() =>
            {
                PanelProgressSection.gameObject.SetActive(false);
            });
        }

        protected override void RaiseOnStart()
        {
        }

        protected override void RaiseOnAwake()
        {
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
        }
    }
}
