/*
 * Binds one chapter row of the video download list to its VideoDownloadListItemModel. InitItem
 * fills the labels. For Accessible or SemiBlocked chapters it wires the download, cancel and
 * delete buttons to the VideoDownloadPanelMed in the scene; other chapters get a lock layer that
 * opens an in-app purchase prompt. A subscription to the model's existState re-runs
 * UpdateButtonsState, so the visible buttons follow the download state.
 */
using App.Comp;
using App.Dm;
using Assets.Scripts.Common.CommonComps.AskParent;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Utils;
using DG.Tweening;
using Assets.Scripts.Mdl.IAP;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Lms.Dm;
namespace Assets.Scripts.Mdl.Lms.LmsDownload
{
    public class VideoDownloadListViewItem : MonoBehaviour
    {

        public VideoDownloadListItemModel model;
        public Text videoNameLabel;
        public Text groupNameLabel;
        public Text durationLabel;
        public Text sizeLabel;
        public Button downButton;
        public Button cancelButton;
        public Button delButton;
        public Image iconImage;
        public Button lockLayer;
        /// <summary>
        /// Looks the panel up in the scene on every access instead of caching it.
        /// </summary>
        public VideoDownloadPanelMed Med
        {
            get
            {
                return GameObject.FindObjectOfType<VideoDownloadPanelMed>();
            }
        }
        private void Start()
        {

        }
        public void InitItem(VideoDownloadListItemModel model)
        {

        }
        /// <summary>
        /// The icon is shown only when one is given. The existState subscription lasts as long as
        /// this component through AddTo(this). ReactiveProperty pushes its current value on
        /// subscribe, so the buttons are set at once.
        /// </summary>
        internal void InitItem(VideoDownloadListItemModel itemModel, Sprite icon)
        {
            this.model = itemModel;
            if (icon != null)
            {
                this.iconImage.sprite = icon;
                this.iconImage.gameObject.SetActive(true);
            }

            durationLabel.text = itemModel.GetDurationString();
            sizeLabel.text = itemModel.GetSizeString();
            videoNameLabel.text = itemModel.videoName;

            if (itemModel.chapter.accessibleMode == AccessibleMode.Accessible || itemModel.chapter.accessibleMode == AccessibleMode.SemiBlocked)
            {

                this.delButton.onClick.AddListener(() => { this.DeleteAction(); });
                this.downButton.onClick.AddListener(() => { this.DownloadAction(); });
                this.cancelButton.onClick.AddListener(() => { this.CancelAction(); });
                lockLayer.gameObject.SetActive(false);
            }
            else
            {
                // Locked chapters hide every action button. UpdateButtonsState leaves them hidden
                // because it acts only for Accessible and SemiBlocked chapters.
                lockLayer.gameObject.SetActive(true);
                this.delButton.gameObject.SetActive(false);
                this.cancelButton.gameObject.SetActive(false);
                this.downButton.gameObject.SetActive(false);
                this.lockLayer.onClick.AddListener(OnLockLayerClick);
            }
            itemModel.existState.Subscribe(OnExistStateChanged).AddTo(this);
            this.UpdateButtonsState();
        }

        private void OnLockLayerClick()
        {
            // Shakes the scale of the lock layer's child named iconImage for one second before
            // opening the purchase prompt.
            lockLayer.transform.Find("iconImage").transform.DOShakeScale(1, 0.3f, 4);
            var iapTrigger = new IAPDialogTrigger(null, null);
            iapTrigger.LmsContentDownloadTriggerAction();
        }

        private void OnExistStateChanged(VideoExistState state)
        {

            this.UpdateButtonsState();
        }


        /// <summary>
        /// A queued item is only taken off the queue; any other state stops the panel's current
        /// download.
        /// </summary>
        private void CancelAction()
        {
            if (this.model.existState.Value == VideoExistState.OnQueue)
            {
                this.Med.RemoveDownloadItemOnQueue(this.model);
                Toast.Show(LangDm.ins.Lcl("download_process_dequeued", "İşlem Sıradan Çıkarıldı"), 3, ToastType.MESSAGE);
            }
            else
            {
                this.Med.StopCurrentProgress();
                Toast.Show(LangDm.ins.Lcl("download_canceled"), 3, ToastType.MESSAGE);
            }
        }

        private void DownloadAction()
        {
            this.Med.AddDownloadItem(this.model);
        }

        /// <summary>
        /// When a parent check is required, deletion happens only on the CorrectClick answer; any
        /// other answer leaves the files in place.
        /// </summary>
        private void DeleteAction()
        {
            if (AskParentWindow.NeedOpen())
            {
                AskParentWindow.Open((AskParentWindow.APWAction r) =>
                {
                    if (r == AskParentWindow.APWAction.CorrectClick)
                    {
                        this.Med.DeleteItem(this.model);
                        Toast.Show(LangDm.ins.Lcl("file_deleted"), 3, ToastType.MESSAGE);
                    }
                });
            }
            else
            {
                this.Med.DeleteItem(this.model);
                Toast.Show(LangDm.ins.Lcl("file_deleted"), 3, ToastType.MESSAGE);
            }


        }



        /// <summary>
        /// Maps state to buttons: Downloading or OnQueue show only cancel, SemiExist shows download
        /// and delete, Exist shows only delete, and any other state, NotExist included, shows only
        /// download.
        /// </summary>
        public void UpdateButtonsState()
        {
            if (model.chapter.accessibleMode == AccessibleMode.Accessible || model.chapter.accessibleMode == AccessibleMode.SemiBlocked)

            {
                if (model.existState.Value == VideoExistState.Downloading || model.existState.Value == VideoExistState.OnQueue)
                {

                    this.downButton.gameObject.SetActive(false);
                    this.delButton.gameObject.SetActive(false);
                    this.cancelButton.gameObject.SetActive(true);
                    return;
                }
                else if (model.existState.Value == VideoExistState.SemiExist)
                {
                    this.downButton.gameObject.SetActive(true);
                    this.delButton.gameObject.SetActive(true);
                    this.cancelButton.gameObject.SetActive(false);
                    return;
                }
                else if (model.existState.Value == VideoExistState.Exist)
                {
                    this.downButton.gameObject.SetActive(false);
                    this.delButton.gameObject.SetActive(true);
                    this.cancelButton.gameObject.SetActive(false);
                    return;
                }

                this.downButton.gameObject.SetActive(true);
                this.delButton.gameObject.SetActive(false);
                this.cancelButton.gameObject.SetActive(false);
            }
        }
    }
}
