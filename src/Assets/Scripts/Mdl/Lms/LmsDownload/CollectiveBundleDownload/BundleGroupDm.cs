/*
 * Holds one bundle group's resources and download state. UpdateData builds downloadList from
 * sourceList for the current language, and the size helpers turn byte sums into MB labels. The
 * downloader calls WillBundleDownload before each bundle and OnBundleDownloaded after it. Both
 * refresh the list and raise the events that item views listen to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.Utils;
using App.EvneMex;
using App.Dm;
using UniRx;
using Utypes = Assets.Scripts.Common.Utils.UnitUtils;

namespace Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload
{
    public class BundleGroupDm
    {
        public CollectiveBundleGroup group;
        public string title;
        public List<BundleResDm> sourceList;
        public BDControlPanelState state;
        public ReactiveProperty<float> downProgress;
        public List<BundleResDm> downloadList;

        public event Action<BDControlPanelState> onStateChanged;
        public event Action<BundleResDm> onItemDownloaded;
        public event Action<BundleResDm> willItemDownload;

        public BundleGroupDm(CollectiveBundleGroup _group, string _title)
        {
            this.group = _group;
            this.title = _title;
            this.sourceList = new List<BundleResDm>();
            this.state = BDControlPanelState.Idle;
            this.downProgress = new ReactiveProperty<float>(0);

            // Events start with empty handlers, so they can be invoked without a null check even
            // after every subscriber has left.
            onStateChanged = _st => { };
            onItemDownloaded = _itmdwnd => { };
            willItemDownload = _itmdwn => { };
        }

        public void SetState(BDControlPanelState _state)
        {
            // Only a real change raises onStateChanged, so setting the same state twice notifies
            // once.
            if (state != _state)
            {
                state = _state;
                onStateChanged(_state);
            }
        }

        public void UpdateData()
        {
            downloadList = new List<BundleResDm>();
            // Keeps the items that still need downloading, are not shipped in the app and match
            // the current language.
            downloadList = sourceList
                .Where(x => x.needDownload && x.inApp == false && x.lang == LangDm.ins.lang)
                .ToList();

            // An empty list forces DownloadComplete; nothing here moves the state back when the
            // list grows again.
            if (downloadList.Count == 0)
                SetState(BDControlPanelState.DownloadComplete);
        }

        public string GetTotalSizeTxt()
        {
            // The total counts every source item in any language, while the downloaded size counts
            // only the current language, so the two can differ even when the group is complete.
            return UnitUtils.ConvertByteToMBLabelText((ulong)sourceList.Sum(x => (long)x.size));
        }

        public string GetNeedDownloadSizeTxt()
        {
            return Utypes.ConvertByteToMBLabelText((ulong)downloadList.Sum(x => (long)x.size));
        }

        public string GetDownloadedSizeTxt()
        {
            // Example: two 10 MB items in the current language with one still needing download
            // gives 10 MB downloaded.
            return Utypes.ConvertByteToMBLabelText((ulong)sourceList
                .Where(x => x.needDownload == false || x.inApp == true)
                .ToList()
                .Where(x => x.lang == LangDm.ins.lang).Sum(x => (long)x.size));
        }

        public void OnBundleDownloaded(BundleResDm currITem)
        {
            UpdateData();
            onItemDownloaded(currITem);
        }

        public void WillBundleDownload(BundleResDm bundleDm)
        {
            UpdateData();
            SetState(BDControlPanelState.Downloading);
            willItemDownload(bundleDm);
        }
    }
}
