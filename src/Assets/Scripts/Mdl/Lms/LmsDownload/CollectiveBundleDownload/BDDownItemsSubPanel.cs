/*
 * Builds the collective-download panel: on the first start it reads the downloader's group map and
 * creates one item view per group under a content holder. It then wires each view's download
 * button and, once the two toggles can be found, binds them to the downloader's saved registration
 * model. Toggle changes write flags onto that model and save it at once. When the show animation
 * ends, every view refreshes its size labels. Clearing the model map on destroy resets the guard
 * that keeps item creation to a single run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Mdl.SettingsWindow.subPanels;
using App.EvneMex;
using App.Dm;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Utypes = Assets.Scripts.Common.Utils.UnitUtils;

namespace Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload
{
    public class BDDownItemsSubPanel : SmObservableTriggerBase, IAlcSWSubPanelComp, IAlcSWSubPanelAnimListener
    {
        public BDDownloadItemView prefabItemView;
        Dictionary<CollectiveBundleGroup, BundleGroupDm> models;
        List<BDDownloadItemView> downItems;
        public Toggle onlyWifiToggle;
        public Toggle disableCollectiveDownToggle;
        public RectTransform holderRect;

        public void InitComp()
        {
            // The start signal runs InitItems only while models is null; without the check a
            // second start would add a second set of item views.
            StartAsObservable().Subscribe(z =>
            {
                if (this.models == null)
                {
                    InitItems();
                }
            });
        }

        public void InitItems()
        {
            models = CollectiveBundleDownloader.instance.groupMap;

            // Item views and the toggle coroutine both read regDm, so it is created here if the
            // downloader has not prepared it yet.
            if (CollectiveBundleDownloader.instance.regDm == null)
                CollectiveBundleDownloader.instance.PrepareDownloaderDm();

            downItems = new List<BDDownloadItemView>();
            // When no holder is assigned, the first descendant named "Content" is used instead.
            if (!holderRect)
                holderRect = transform.FindChildByRecursive("Content")
                    ?.GetComponent<RectTransform>();

            var initCount = 0;
            foreach (var mi in models)
            {
                var model = mi.Value;
                model.UpdateData();
                Debug.Log($"{model.group} :   index {initCount}  {mi.Key}");
                var item = GameObject.Instantiate(prefabItemView, holderRect, false);
                // The first item goes to sibling index 2, the next to 3, and so on, so the
                // holder's first two children stay ahead of the list.
                item.transform.SetSiblingIndex(initCount + 2);
                item.InitView(model);
                item.name = "lst_item_" + model.group.ToString();
                downItems.Add(item);
                initCount++;

            }

            // The template is hidden only after cloning, so the clones keep the template's active
            // state while the template itself stays out of the list.
            prefabItemView.gameObject.SetActive(false);

            foreach (var dv in downItems)
            {
                Debug.Log($" itemName :  {dv.name}  {dv.model.group}  : : :  {dv.model.downloadList.Count}    ----  {dv.model.sourceList.Count}");
                // This runs only after every view exists, and it relies on UpdateData above having
                // filled each model's downloadList.
                dv.OnDataReady();
            }

            // The toggles may not be findable yet, so binding runs in a coroutine that waits for
            // them.
            StartCoroutine(InitEvents());

            foreach (var _itt in downItems)
            {
                // Each listener captures its own view, so a click always queues the group shown in
                // that row.
                var copy = _itt;
                _itt.downBtn.onClick.AddListener(() => OnBtnClick(copy));
            }
        }

        void OnDisableToggleChanged(bool selected)
        {
            var rm = CollectiveBundleDownloader.instance.regDm;
            // A checked disable toggle means downloads are not allowed; unchecking it also clears
            // the memory-error flag so CanUse can return true again.
            rm.userAllowDownGoOnAction = !selected;
            if (!selected)
                rm.didMemoryErrorReceived = false;

            rm.SerializeModel();
        }

        void OnWifiToggleChanged(bool selected)
        {
            var rm = CollectiveBundleDownloader.instance.regDm;
            rm.onlyWifiMode = selected;
            rm.SerializeModel();
        }

        IEnumerator InitEvents()
        {
            // Searches once per frame until the toggle is found; if it never appears, the
            // coroutine keeps waiting and the later bindings never happen.
            while (!onlyWifiToggle)
            {
                Debug.Log(this);
                Debug.Log(isActiveAndEnabled);
                onlyWifiToggle = transform.FindChildByRecursive("ToggleWifi")
                    ?.GetComponent<Toggle>();
                yield return new WaitForEndOfFrame();
            }
            while (!disableCollectiveDownToggle)
            {
                Debug.Log("waiting for ..dis toggle...." + Time.frameCount);
                disableCollectiveDownToggle = transform.FindChildByRecursive("ToggleDisable")
                           ?.GetComponent<Toggle>();
                yield return new WaitForEndOfFrame();
            }

            var model = CollectiveBundleDownloader.instance.regDm;
            // On PC the whole Wi-Fi row is hidden and no listener is attached.
            if (AlcConfig.isPc)
                onlyWifiToggle.transform.parent.gameObject.SetActive(false);
            else
            {
                onlyWifiToggle.isOn = model.onlyWifiMode;
                onlyWifiToggle.onValueChanged.AddListener(OnWifiToggleChanged);
            }

            // Example: if a memory error was recorded, earlyDecision is false and the disable
            // toggle shows as checked even though the user had allowed downloads.
            var earlyDecision = !model.didMemoryErrorReceived && model.userAllowDownGoOnAction;
            disableCollectiveDownToggle.isOn = !earlyDecision;
            // The listener is added after isOn is set, so the initial value does not trigger a
            // save.
            disableCollectiveDownToggle.onValueChanged.AddListener(OnDisableToggleChanged);
        }

        private void OnBtnClick(BDDownloadItemView item)
        {
            Debug.Log("item click " + item.model.group + "  _state :   " + item.model.state);
            // A click queues the group only outside Waiting, Downloading and DownloadComplete, so
            // a busy or finished group is not added again.
            if (item.model.state != BDControlPanelState.Waiting && item.model.state != BDControlPanelState.DownloadComplete &&
                                                                   item.model.state !=BDControlPanelState.Downloading )
                CollectiveBundleDownloader.instance.AddBundleGroupToDownload(item.model.group, _state =>
                {
                }, true);
        }

        public void ShowAnimStarted()
        {
        }

        public void ShowAnimEnded()
        {
            Debug.Log(name + ": show anim ended");
            // downItems stays null until InitItems has run, so an early show animation does
            // nothing.
            if (downItems != null)
            {
                foreach (var item in downItems)
                {
                    item.UpdateLabels();
                }
            }
        }

        public void HideAnimStarted()
        {
        }

        public void HideAnimEnded()
        {
        }
        protected override void RaiseOnStart()
        {
        }

        protected override void RaiseOnAwake()
        {
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            this.models = null;
        }
    }
}
