/*
 * Runs the level-select scene. SetSceneDm gets the current game data model, has
 * LevelMenuDataProvider split its levels into pages, builds the page views and pagination toggles,
 * and plays an intro DOTween sequence: a delay, the header sliding in, the first page's tiles
 * popping in, then animObj sliding. The scroll-snap page-change callbacks load icons for the page
 * that is arriving and clear them from every other visible page, so icon sprites are normally held
 * only for the current page.
 */
using Assets.Scripts.Games.Common.GameModel;
using Assets.Scripts.Games.Common.GameModel.LevelModel;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using App.EvneMex;
using App.Core;
using App.Dm;
using Assets.Scripts.App.Comp.AlcUI.LangComps;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Assets.Scripts.Games.Common.GameMenu
{
    public class GameLevelMenuScene : MonoBehaviour,IScene
    {
        public UpperCaseLangLabelComp headerLabel;
        public GameObject animObj;
        public GameObject contentHolder;
        public GameObject headerView;
        public GameLevelMenuItemView itemPrefab;
        public GameLevelMenuPageView pagePrefab;
        public LeveMenuPaginationView paginationView;
        public HorizontalScrollSnap scrollSnap;
        private Sequence sequence;

        List<GameLevelMenuPageView> pageList;
        private SceneResDm sceneDm;
        public void SetSceneDm(SceneResDm sceneDm)
        {
            var gameName = sceneDm.parent.name;
            this.sceneDm = sceneDm;
            GameAbsDm dm = GameAbsDm.GetCurrent();
            // With no current data model, a labirent model parsed with no scene group is used and
            // made current.
            if(dm==null){
                CGReg.ins.GetGameReg("labirent");
                dm = new Assets.Scripts.Games.Labirent.LabirentModel.LabirentXmlParser().Parse(null);
                GameAbsDm.SetCurrentDm(dm);
            }

            var provider = new LevelMenuDataProvider();
            List<GameLevelMenuPageVM> model = provider.Prepare(sceneDm, dm);
            // The sequence has to exist before BuildPageViews, because that method appends the
            // tile pop-ins and the animObj slide to it.
            sequence = DOTween.Sequence();
            sequence.AppendInterval(0.5f);
            sequence.Append(headerView.GetComponent<RectTransform>().DOAnchorPosY(-32f, 1.0f).SetEase(Ease.OutBack));
            BuildPageViews(model);
            paginationView.InitView(model.Count);
            HorizontalScrollSnap scroller =transform.GetComponentInChildren<HorizontalScrollSnap>();
            // Layout is refreshed right away and again when the intro sequence completes.
            scroller.UpdateLayout();
            sequence.OnComplete(() =>
            {
                scroller.UpdateLayout();
            });
            
            //set title
            string title = "";
            // The title comes from the "title" scene parameter, then from dm.title, then from the
            // literal "labirent" when both are null or empty.
            if (sceneDm.sceneParams != null && sceneDm.sceneParams.GetStringValue("title") != null)
            {
                title = sceneDm.sceneParams.GetStringValue("title");
            }
            else
            {
                title = dm.title;
            }
            
            if (string.IsNullOrEmpty(title))
            {
                title = "labirent";
            }
            
            {
                if (!string.IsNullOrEmpty(title))
                {
                    this.headerLabel.text = title;
                }
            }
            
        }
        
        private void BuildPageViews(List<GameLevelMenuPageVM> model)
        {
            pageList = new List<GameLevelMenuPageView>();
            BundleResDm bundleResDm = null;
            // sceneParams may be null, in which case the bundle tagged "game" is used.
            var targetBundleName = sceneDm.sceneParams?.TryGetVal("targetBundle");
            // A "targetBundle" scene parameter selects a named bundle.
            if (targetBundleName != null)
            {
                bundleResDm = sceneDm.GetBundle(targetBundleName);
            }
            else
            {
                bundleResDm = sceneDm.GetBundleByTag("game");
            }
            
            
            
            int pageCount = model.Count();
            for (int i = 0; i < pageCount; i++)
            {
                
                GameLevelMenuPageView pageView = Instantiate(this.pagePrefab, this.contentHolder.transform, false);
                this.pageList.Add(pageView);
                pageView.index = i;
                pageView.InitPage(model[i], this.itemPrefab,bundleResDm);
                
                // Only the first page gets the pop-in animation. Later pages appear at full scale.
                if (i == 0)
                {
                    var levelItemViews = pageView.GetComponentsInChildren<GameLevelMenuItemView>();
                    int j = 0;
                    
                    foreach (var levelItemView in levelItemViews)
                    {
                        levelItemView.transform.localScale = new Vector3(0f, 0f, 0f);
                        // Each tile scales from 0 to 1 over 0.7 s. The -0.4 s interval pulls the
                        // next tile's tween back, so tiles start 0.3 s apart (3 tiles begin at 0,
                        // 0.3 and 0.6 s). The last tile gets no negative interval, so the animObj
                        // slide follows it without overlap.
                        sequence.Append(levelItemView.transform.DOScale(1, 0.7f).SetEase(Ease.OutBack));
                        if (j<levelItemViews.Count()-1)
                        {
                            sequence.AppendInterval(-0.4f);
                        }
                        j++;
                    }
                }
            }
            // Index 0 always exists, because LevelMenuDataProvider.Prepare always returns at least
            // one page, even for zero levels.
            pageList[0].WillPageVisible();
            sequence.Append(animObj.GetComponent<RectTransform>().DOAnchorPosY(6.0f,1.0f).SetEase(Ease.OutBack));
            // The prefab components are disabled only after all pages and tiles have been cloned
            // from them.
            pagePrefab.enabled =false;
            itemPrefab.enabled = false;
        }

        public GameObject GetGameObject()
        {
            return this.gameObject;
        }

        public SceneResDm GetSceneResDm()
        {
            return this.sceneDm;
        }

        public void OnPageChangeStart(int no)
        {
            // The page comes from scrollSnap._currentPage, and the `no` argument is ignored.
            pageList[scrollSnap._currentPage].WillPageVisible();
        }
        
        /// <summary>
        /// The current page is skipped, and every other page still marked visible has its sprites
        /// released.
        /// </summary>
        public void OnPageChangeEnd(int no)
        {
            int count = pageList.Count;
            for (int i = 0; i < count; i++)
            {
                if (i == scrollSnap._currentPage)
                {
                    continue;
                }
                var v = pageList[i];
                if (v.pageVisible)
                {
                    v.HidePageSprites();
                }
            }
        }

        public void DestroyScene()
        {
            
        }
    }
}
