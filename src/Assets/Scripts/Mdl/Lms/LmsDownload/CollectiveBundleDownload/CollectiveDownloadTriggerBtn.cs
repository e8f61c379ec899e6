/*
 * A button that starts a collective download from the current scene. It hides itself on Awake when
 * the bundle manager reports nothing to download. It turns non-interactable while the downloader's
 * state is Downloading or DownloadComplete.
 */
using System.Linq;
using App.EvneMex;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.LmsDownload.CollectiveBundleDownload
{
    public class CollectiveDownloadTriggerBtn : MonoBehaviour
    {

        void Awake()
        {
            // If ResManager does not exist yet, the check is skipped and the button stays visible.
            if (ResManager.ins != null)
            {
                var lst = ResManager.ins.bundleManager.GetAllNeedDownloadBundles();
                if (lst == null || lst.Count() == 0)
                    this.gameObject.SetActive(false);
            }
        }

		void Start ()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
            // This subscription is removed in OnDestroy.
            CollectiveBundleDownloader.instance.onStateChanged += OnBGDStateChanged;
		}

        void OnBGDStateChanged(BDControlPanelState state)
        {
            var btn = GetComponent<Button>();
            if (state == BDControlPanelState.Downloading || state == BDControlPanelState.DownloadComplete)
                btn.interactable = false;
            else btn.interactable = true;
        }

        void OnClick()
        {
            var currScene = SceneMediator.ins.currentSceneDm;
            // Falls back to the first scene in the tree when no scene is current.
            if (currScene == null)
                currScene = ResManager.ins.dm.sceneTree.sceneList.First();
            CollectiveBundleDownloader.instance.PrepareDownloader(currScene, bdResult =>
           {
               Debug.Log("collective download completed");
           }, true);
        }

        void OnDestroy()
        {
            // The downloader may already be gone during teardown, so it is checked before
            // unsubscribing.
            if (CollectiveBundleDownloader.instance != null)
                CollectiveBundleDownloader.instance.onStateChanged -= OnBGDStateChanged;
        }
	}
}
