/*
 * Builds the paged toolbar once, from a coroutine started in Start. It prepares the "menu_toolbar"
 * bundle, shows a loading circle when a download is needed, waits while downloading, and retries
 * the whole preparation a second after an abort. LMS groups, then game groups, are laid out as
 * buttons in pages of pageItemCount, with icons loaded from the bundle by group name. The page
 * selected last is kept in the static lastPage and restored when the toolbar is rebuilt.
 */
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Games.Common.GameMenu;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using App.EvneMex;
using App.EvneMex.ResDownloader;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.UI.Extensions;
using Assets.Scripts.Common.CommonUI;
using App.EvneMex.Helpers;

namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
  public class RallarexToolbarWindow : MonoBehaviour {
    public int pageItemCount = 3;

    public GameObject scrollContent;
    public HorizontalScrollSnap scroller;
    public GameObject pagePrefab;
    public RallarexToolbarBtn btnPrefab;

    public LeveMenuPaginationView pagination;

    public bool initBefore;

    PostBundleDownloader postBundle;
    public MimetoCircleLoading loadingCircle;

    /// <summary>
    /// Static, so every instance and other code share this flag; the open and close callbacks set
    /// it.
    /// </summary>
    public static bool stayOpen;

    /// <summary>
    /// Static, so the selected page survives this window being destroyed and recreated.
    /// </summary>
    static int lastPage;

    private void Awake() {

    }

    // Use this for initialization
    void Start() {

      // initBefore prevents building the pages twice if Start runs again on the same instance.
      if (pagination == null || initBefore) {
        return;
      }

      initBefore = true;

      StartCoroutine(PrepareToolbar());
    }

    IEnumerator PrepareToolbar() {
      postBundle = PostBundleDownloader.CreateInstance("menu_toolbar");
      bool needDownload = false;

      Debug.Log("tbbb : " + postBundle.name + "  :  " + postBundle.currState.ToString() + " -- " + postBundle.bundleDm.needDownload.ToString());

      // The download check and PrepareBundle run only when the bundle reports ready; other states
      // go straight to the wait loop.
      if (postBundle.currState == PostBundleState.BundleIsReady) {
        if (postBundle.bundleDm.needDownload) {
          needDownload = true;
        }
        postBundle.PrepareBundle();
        if (needDownload) {
          yield return new WaitForSeconds(0.1f);
          if (loadingCircle) {
            loadingCircle.gameObject.SetActive(true);
            loadingCircle.ShowView();
          }
          else {
            Debug.Log("loading circle missing");
          }
          yield return new WaitForSeconds(0.3f);
        }
      }


      SceneTreeDm sceneTreeDm = ResManager.ins.dm.sceneTree;
      var lmsGroupList = sceneTreeDm.GetAllLmsGroups();
      var gameGroupList = sceneTreeDm.GetAllGameGroups();
      // LMS groups come first, so they fill the first pages.
      var arr = lmsGroupList.Concat(gameGroupList).ToList();

      // Polled once per frame until the download ends.
      while (postBundle.currState == PostBundleState.Downloading) {
        yield return new WaitForEndOfFrame();
      }

      // After an abort a fresh coroutine starts the whole preparation again, and yield break ends
      // this one.
      if (postBundle.currState == PostBundleState.DownloadAborted) {
        yield return new WaitForSeconds(1f);
        StartCoroutine(PrepareToolbar());
        yield break;
      }

      // The circle is hidden only when this run showed it.
      if (needDownload) {
        if (loadingCircle) {
          loadingCircle.HideView();
        }

      }

      var page = Instantiate(pagePrefab, this.scrollContent.transform, false);
      int pgItemCountLocal = 0;
      int globalItemCounter = 0;
      int pageCount = 1;
      List<GameObject> btnPages = new List<GameObject>();
      btnPages.Add(page);
      foreach (SceneGroupDm dm in arr) {

        var sp = postBundle.LoadAsset<Sprite>(dm.name);

        // A new page is made only before an item that overflows the current one. Example:
        // pageItemCount 3 and 7 groups give pages of 3, 3 and 1, with no empty page at the end.
        // With no groups, one empty page still exists.
        if (pgItemCountLocal == pageItemCount) {
          pgItemCountLocal = 0;
          page = Instantiate(pagePrefab, this.scrollContent.transform, false);
          btnPages.Add(page);
          pageCount++;
        }

        // A missing icon is logged, but the button is still created with a null sprite.
        if (sp == null) {
          Debug.LogError(dm.name + " iconu bulunamadı  ");
        }
        var btn = Instantiate(btnPrefab, page.transform, false);

        btn.gameObject.SetActive(true);

        btn.InitView(dm, sp, globalItemCounter);

        // Set after InitView because the button's click handler reads this name.
        btn.name = dm.name;

        pgItemCountLocal++;
        globalItemCounter++;

        Debug.Log($"pageItemCount {pageItemCount}" + $"pageCount {pageCount}");
      }

      if (pagination != null)
        pagination.InitView(btnPages.Count);

      scroller.OnSelectionChangeEndEvent.AddListener((arg) => OnPageChanged(arg));

      scroller.UpdateLayout();

      // lastPage 0 is the default page and needs no jump; the one-frame wait lets the layout
      // settle before GoToScreen.
      if (lastPage != 0) {
        yield return new WaitForEndOfFrame();
        Debug.Log("gotopageaction " + lastPage);
        scroller.GoToScreen(lastPage);
      }
    }

    private void OnPageChanged(int arg) {
      lastPage = arg;
    }

    void DownloadErrorAction() {
    }


    public void OnWindowWillOpen() {
      RallarexToolbarWindow.stayOpen = true;

    }

    public void OnWindowWillClose() {

      RallarexToolbarWindow.stayOpen = false;
    }

    private void OnDestroy() {

    }

  }
}
