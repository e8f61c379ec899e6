/*
 * Lists the LMS groups from the resource scene tree, skipping any marked unpublished, with one
 * cloned item per group. Icons are then loaded from the "menu_toolbar" bundle in a coroutine.
 * Clicking an item reuses LmsDataService.ins when it already holds that group, or builds a new
 * service, and then asks the parent manager to open the video download panel. The patch button
 * starts hidden and becomes visible after a show animation starts, if the desktop patch checker is
 * active.
 */
using System.Collections;
using System.Collections.Generic;
using App.EvneMex;
using App.EvneMex.ResDownloader;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Mdl.Lms.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.videoPanel
{
    public class RallarexSwVidListView : MonoBehaviour, IRallarexSWSubPanelComp, IRallarexSWSubPanelAnimListener
    {
        public RallarexSwVidListItem listItemPrefab;

        private List<RallarexSwVidListItem> viewList;

        public Button opePatchDownloadPanelBtn;
        public void InitComp()
        {
            viewList = new List<RallarexSwVidListItem>();

            var groups = ResManager.ins.dm.sceneTree.GetAllLmsGroups();

            foreach (var model in groups)
            {
                var paramsModel = model.GetParams<global::App.EvneMex.LmsBookParams>();
                // Groups without params are listed; only those with published set to false are
                // skipped.
                if (paramsModel != null && !paramsModel.published)
                {
                    continue;
                }

                var listItemView = Instantiate(listItemPrefab, transform, false);
                listItemView.InitItem(model);
                var listItemBtn = listItemView.GetComponent<Button>();
                viewList.Add(listItemView);
                // listItemView is declared inside the loop, so each closure captures its own item.
                listItemBtn.onClick.AddListener(() =>
                {
                    ClickAction(listItemView);
                });
            }
            // The template is hidden after cloning; each clone keeps the state it was instantiated
            // with.
            listItemPrefab.gameObject.SetActive(false);

            if (opePatchDownloadPanelBtn)
            {
                opePatchDownloadPanelBtn.onClick.AddListener(() =>
                {
                    RallarexSettingsWindowMed.OpenSubPanel("patch_download_panel");
                });
                // The button starts hidden; UpdateBtnVibility decides its visibility when the
                // panel is shown.
                opePatchDownloadPanelBtn.gameObject.SetActive(false);
            }

            StartCoroutine(InitIcons());
        }
        public void OpenBundleDownloadPanel()
        {
            var manager = transform.GetComponentInParent<RallarexSettingsPanelManager>();
            manager.OpenPanel("bundle_download_panel", true);
        }

        IEnumerator InitIcons()
        {
            var postBundle = PostBundleDownloader.CreateInstance("menu_toolbar");

            // Only a bundle that was not initiated is prepared here, and the code polls once per
            // frame while it downloads. If the final state is not Ready, every icon stays hidden.
            if (postBundle.currState == PostBundleState.NotInitiated)
            {
                postBundle.PrepareBundle();


                while (postBundle.currState == PostBundleState.Downloading)
                {
                    yield return new WaitForEndOfFrame();
                }


            }

            if (postBundle.currState == PostBundleState.Ready)
            {

                foreach (var view in viewList)
                {
                    // Each icon asset is looked up by the group's name.
                    var sprite = postBundle.LoadAsset<Sprite>(view.model.name);

                    if (sprite)
                    {
                        view.SetIcon(sprite);

                    }
                    else
                    {
                        Debug.Log(view.model.name + " icon yüklenemedi ...");
                    }
                }
            }
        }

        private void ClickAction(RallarexSwVidListItem listItemView)
        {
            var lmsGroupDm = listItemView.model;

            var dataService = LmsDataService.ins;
            // A new service is built when none exists or the shared one holds a different LMS.
            if (dataService == null || dataService.currLmsName != lmsGroupDm.name)
            {
                dataService = new LmsDataService();
                dataService.InitContentTreeMap();
                dataService.InitLmsDm(lmsGroupDm.name);
            }
            Debug.Log("hi " + lmsGroupDm.name + " seyieeggs");

            var manager = transform.GetComponentInParent<RallarexSettingsPanelManager>();

            manager.OpenVideoDownloadPanel(dataService, lmsGroupDm);



        }

        void Start()
        {

        }

        public void ShowAnimStarted()
        {
            Debug.Log(name + " showAnimStarted ... ... ... ... ... ... ...");
            StartCoroutine(UpdateBtnVibility());
        }


        private IEnumerator UpdateBtnVibility()
        {
            // Waits one frame before reading checkerActivated.
            yield return null;

            if (opePatchDownloadPanelBtn)
            {
                if (Assets.Scripts.Mdl.DeskopUpdate.DeskopPatchChecker.checkerActivated)
                {
                    opePatchDownloadPanelBtn.gameObject.SetActive(true);

                }
                else
                {
                    opePatchDownloadPanelBtn.gameObject.SetActive(false);
                }
            }
        }


        public void ShowAnimEnded()
        {

        }

        public void HideAnimStarted()
        {

        }

        public void HideAnimEnded()
        {

        }
    }
}
