/*
 * Shows one bundle group as a list row with its title, a "total / downloaded" size text and a
 * download button that is either active or dimmed. InitView stores the model, and OnDataReady must
 * follow it. OnDataReady fills the sizes, sets the button and subscribes to the model's three
 * events, which OnDestroy removes again. After that the button follows the model's state changes
 * and its per-bundle events.
 */
using Assets.Scripts.Common.Utils;
using App.EvneMex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Utypes = Assets.Scripts.Common.Utils.UnitUtils;

namespace Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload
{
    public class BDDownloadItemView : MonoBehaviour
    {
        public Text labelView;
        public Text sizeLabel;
        public Text statusLabel;
        public Button downBtn;
        Text btnText;
        public UICircle progressCircle;
        public BundleGroupDm model;

        public GameObject waitingSign;

		public void InitView(BundleGroupDm model)
        {
            labelView.text = model.title;
            this.model = model;
        }

        public  void OnDataReady()
        {
          
            sizeLabel.text = model.GetTotalSizeTxt() + " / " + model.GetDownloadedSizeTxt();

            btnText = downBtn.GetComponentInChildren<Text>();
            // An empty downloadList means nothing is left to fetch for the current language, so
            // the button starts dimmed.
            if (model.downloadList.Count == 0)
                DisableDownBtn();
            else EnableDownBtn();

            model.onStateChanged += OnModelStateChanged;
            model.onItemDownloaded += OnItemDownloaded;
            model.willItemDownload += WillItemDownload;
        }

        private void WillItemDownload(BundleResDm obj)
        {
            sizeLabel.text = model.GetTotalSizeTxt() + " / " + model.GetDownloadedSizeTxt();
            // A bundle about to download means the group is busy, so the button dims even before
            // any state event arrives.
            DisableDownBtn();
        }

        void OnItemDownloaded(BundleResDm obj)
        {
            sizeLabel.text = model.GetTotalSizeTxt() + " / " + model.GetDownloadedSizeTxt();
        }

        public void UpdateLabels()
        {
            // Recomputes downloadList first, so bundles that finished while the panel was hidden
            // are counted. This can also move the model to DownloadComplete.
            model.UpdateData();
            sizeLabel.text = model.GetTotalSizeTxt() + " / " + model.GetDownloadedSizeTxt();
        }

        void OnModelStateChanged(BDControlPanelState _stat)
        {
            switch (_stat)
            {
                case BDControlPanelState.Idle:
                    EnableDownBtn();
                    break;
                case BDControlPanelState.Downloading:
                    DisableDownBtn();
                    break;
                case BDControlPanelState.Canceled:
                    EnableDownBtn();
                    return;
                case BDControlPanelState.Waiting:
                    {
                        DisableDownBtn();
                        return;
                    }
                // The button is left as it is here; it was already dimmed by the empty list or by
                // the earlier Downloading state.
                case BDControlPanelState.DownloadComplete:
                    break;
            }
        }

        void DisableDownBtn()
        {
            // The guard makes repeated calls do nothing. Disabling the Button component stops
            // clicks, and the button needs a CanvasGroup for the 40% dimming.
            if (downBtn.enabled)
            {
                downBtn.enabled = false;
                downBtn.GetComponent<CanvasGroup>().alpha = 0.4f;
            }
        }

        void EnableDownBtn()
        {
            if (!downBtn.enabled)
            {
                downBtn.enabled = true;
                downBtn.GetComponent<CanvasGroup>().alpha = 1;
            }
        }

        public void OnBegiWaiting()
        {
            waitingSign.SetActive(true);
        }

        public void OnDownloadStarted()
        {
        }

        public void OnDownloadCompleted()
        {

        }

        public void OnDownloadCanceled()
        {

        }

        public void OnDownloadError()
        {

        }

        public void OnDownProgress(float progress)
        {
            progressCircle.SetProgress(progress);
        }

        private void OnDestroy()
        {
            // The model outlives the view, so the handlers are removed to stop it from calling
            // into a destroyed row.
            if (model != null)
            {
                model.onStateChanged -= OnModelStateChanged;
                model.onItemDownloaded -= OnItemDownloaded;
                model.willItemDownload -= WillItemDownload;
                model = null;
            }
        }
    }

}
