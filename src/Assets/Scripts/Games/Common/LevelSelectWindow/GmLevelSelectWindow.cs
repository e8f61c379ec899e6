/*
 * Builds and animates the paged level-select window. Show builds one page view per page model,
 * queues a DOTween sequence that fades in, drops the header and pops in the first page's items,
 * sets the header title, and refreshes the snap scroller's layout several times. Page-change
 * callbacks from the scroller activate the items of the current page and deactivate those of the
 * other visible pages.
 */
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Games.Common.GameMenu;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.App.Comp.AlcUI.LangComps;
using UnityEngine.UI.Extensions;
using App.EvneMex;

namespace Assets.Scripts.Games.Common.LevelSelectWindow
{
    /// <summary>
    /// Oyun içerisindeki level seçim sahnesi . 
    /// sayfalar arasında geçiş olayı ile level seçilen sayfaya gidilebilir. 
    /// </summary>
    public class GmLevelSelectWindow : MonoBehaviour
    {
        public CanvasGroup canvasGroup;
        public Text headerLabel;
        public GameObject animObj;
        public GameObject contentHolder;
        public GameObject headerView;
        public LswMenuItemView itemPrefab;
        public LswPageView pagePrefab;
        public List<LswPageView> pageList;
        public LeveMenuPaginationView paginationView;

        private Sequence sequence;
        public HorizontalScrollSnap scroller;
        void Awake()
        {
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        public void Show(List<GameLevelMenuPageVM> levelList)
        {

            var scale = FenbetoCanvasRect.GetScale("ham_ham_level_select");

            sequence = DOTween.Sequence();
            sequence.Append(canvasGroup.DOFade(1, 0.4f));
            sequence.AppendInterval(0.5f);

            sequence.Append(headerView.GetComponent<RectTransform>().DOAnchorPosY(-19 * scale, 1).SetEase(Ease.OutBack));

            // BuildPageViews appends item and animation tweens to the sequence, so it must run
            // after the sequence is created and after the header tween has been appended.
            BuildPageViews(levelList);
            paginationView.InitView(levelList.Count);
            // Layout is refreshed immediately, again when the sequence completes, and once more
            // four seconds later through TriggerUpdateLayout.
            scroller.UpdateLayout();
     
            sequence.OnComplete(() =>
            {
                scroller.UpdateLayout();
            });
            string titleText = "";
            SceneResDm sceneResDm = SceneMediator.ins.currentSceneDm;
            // A "title" scene param takes priority; otherwise the parent scene's title is used,
            // and an empty result leaves the header label unchanged.
            if ( sceneResDm.sceneParams != null && sceneResDm.sceneParams.GetStringValue("title") != null) {
                titleText = sceneResDm.sceneParams.GetStringValue("title");
            }
            else {
                titleText = sceneResDm.parent.title;
            }
            if ( !string.IsNullOrEmpty(titleText)) {
                UpperCaseLangLabelComp.SetUpperText(headerLabel, titleText);
            }
            StartCoroutine( TriggerUpdateLayout(4));
        }

        private IEnumerator TriggerUpdateLayout (float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            scroller.UpdateLayout();
        }
        private void BuildPageViews( List<GameLevelMenuPageVM> model)
        {
            pageList = new List<LswPageView>();

            int pageCount = model.Count();

            for (int i = 0; i < pageCount; i++)
            {

                LswPageView pageView = Instantiate(pagePrefab, contentHolder.transform, false);
                pageView.index = i;
                pageList.Add(pageView);
                pageView.InitPage(model[i], itemPrefab);

                // ilk aç
                if (i == 0)
                {
                    // Only the first page's items get the pop-in: each is scaled from 0 to 1, and
                    // the -0.4 interval is placed between items but not after the last one.
                    var items = pageView.GetComponentsInChildren<LswMenuItemView>();
                    int cnt = 0;
                    foreach (var item in items)
                    {
                        item.transform.localScale = new Vector3(0, 0, 0);
                        sequence.Append(item.transform.DOScale(1, 0.7f).SetEase(Ease.OutBack));

                        if (cnt < items.Count()-1)
                        {
                            sequence.AppendInterval(-0.4f);
                        }
                        cnt++;
                    }

                }

            }

            // Activates the first page's items, since InitPage leaves every tile inactive; First
            // throws when the model list is empty.
            pageList.First().WillPageVisible();

            sequence.Append(animObj.GetComponent<RectTransform>().DOAnchorPosY(6, 1).SetEase(Ease.OutBack));


            // The prefabs are deactivated only after cloning, so the page clones made above stay
            // active.
            pagePrefab.gameObject.SetActive(false);
            itemPrefab.gameObject.SetActive(false);
        }


        public void Hide()
        {
            // The whole window object is destroyed once the one-second fade ends.
            canvasGroup.DOFade(0, 1).OnComplete(() => { Destroy(gameObject); });
        }

        public void OnPageChangeStart(int no)
        {
            Debug.Log("change start : " + scroller._currentPage + "  : " + scroller._previousPage );
            // Uses the scroller's current page rather than the argument, so the target page's
            // items become active as the change begins.
            pageList[scroller._currentPage].  WillPageVisible();
        }

        public void OnPageChangeEnd(int no)
        {
            Debug.Log("change end :" + scroller._previousPage);
            int len = pageList.Count;
            // Every page except the current one that is still marked visible has its items
            // deactivated.
            for ( int i=0; i < len; i++) {
                if ( i != scroller._currentPage) {
                    var pageView = pageList[i];
                    if ( pageView.pageVisible) {
                        pageView. HidePageSprites();
                    }
                }
            }
        }

    }

}
