/*
 * Library menu scene. SetSceneDm builds page models from the scene's parent group, instantiates a
 * page view with item views for each model, sets up the pagination toggles, and plays a DOTween
 * sequence that slides the header in, pops in the first page's items and moves animObj. The scroll
 * snap's page-change callbacks load sprites for the page being entered and, once the change ends,
 * clear them from every other page. The header text comes from the "title" parameter, or else from
 * the parent group's title.
 */
using App.EvneMex;
using App.Core;
using Assets.Scripts.App.Comp.AlcUI.LangComps;
using Assets.Scripts.Mdl.IAP;
using DG.Tweening;
using Lms.Dm;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Assets.Scripts.Mdl.Lms.Kutuphane.Menu
{
    public class KutuphaneMenuScene : MonoBehaviour, IScene
    {
        public UpperCaseLangLabelComp headerLabel;
        public GameObject animObj;
        BundleResDm commonBundleRef;
        public GameObject contentHolder;
        public GameObject headerView;
        public KutuphaneMenuItemView itemPrefab;
        public KutuphaneMenuPageView pagePrefab;
        private List<KutuphaneMenuPageView> pageList;

        public KutuphaneMenuPaginationView paginationView;
        Sequence sequence;
        SceneResDm sceneDm;
        public HorizontalScrollSnap scrollSnap;

        public void SetSceneDm(SceneResDm sceneDm)
        {
            var x= sceneDm.parent.name;
            this.sceneDm = sceneDm;
            KutuphaneMenuDataProvider provider = new KutuphaneMenuDataProvider();
            List<KutuphaneMenuPageVM> model  = provider.Prepare(sceneDm,sceneDm.parent);
            // commonBundleRef is set only when a "targetBundle" parameter exists. It must be set
            // before BuildPageViews runs, because the pages load their sprites from it.
            var temp = sceneDm.sceneParams.TryGetVal("targetBundle");
           if(temp!=null)
            {
                commonBundleRef = sceneDm.GetBundle(temp);
            }
          

            // The sequence is created before BuildPageViews, because that method appends the item
            // and animObj tweens to it after the header tween.
            sequence = DOTween.Sequence();
            sequence.AppendInterval(0.5f)
                .Append(headerView.GetComponent<RectTransform>().DOAnchorPosY(-32, 1f).SetEase(Ease.OutBack));

            BuildPageViews(model);
            paginationView.InitView(model.Count);
           
            var scroller = transform.GetComponentInChildren<HorizontalScrollSnap>() ;
            scroller.UpdateLayout();
            // The layout is refreshed once now and again after the sequence finishes, when every
            // item has reached full scale.
            sequence.OnComplete(()=>
            {
                scroller.UpdateLayout();
            });
            var tit = "";
            if(sceneDm.sceneParams != null && sceneDm.sceneParams.GetStringValue("title") != null)
            {
                tit = sceneDm.sceneParams.GetStringValue("title");
            }
            else
            {
                tit = sceneDm.parent.title;
            }
            // A null or empty title leaves the label's existing text.
            if (!string.IsNullOrEmpty(tit)){
                headerLabel.text = tit;
            }
          

        }

        private void BuildPageViews(List<KutuphaneMenuPageVM> model)
        {

            pageList = new List<KutuphaneMenuPageView>();
            int childCount = model.Count;
            for (int i = 0; i < childCount; i++)
            {
                KutuphaneMenuPageView page = Instantiate<KutuphaneMenuPageView>(this.pagePrefab, contentHolder.transform, false);
                pageList.Add(page);
                page.index = i;
                page.InitPage(model[i], itemPrefab, commonBundleRef);
                if (i == 0)
                {
                    var itemList = page.GetComponentsInChildren<KutuphaneMenuItemView>();
                    int tmp = 0;
                    foreach (var item in itemList)
                    {
                        // Only the first page's items start at scale zero and grow in 0.7 s. The
                        // -0.4 interval is appended between items but not after the last one.
                        item.transform.localScale = new Vector3(0, 0, 0);
                        sequence.Append(item.transform.DOScale(1, 0.7f).SetEase(Ease.OutBack));
                        if (tmp < itemList.Count() - 1)
                        {
                            sequence.AppendInterval(-0.4f);
                        }
                        tmp++;
                    }
                }
            }
            // Only the first page loads its sprites now. Other pages get theirs when the scroll
            // snap moves to them.
            this.pageList[0].WillPageVisible();
            sequence.Append(animObj.GetComponent<RectTransform>().DOAnchorPosY(6, 1f).SetEase(Ease.OutBack));

            // Disabling the prefab components after instantiation leaves the copies already
            // created enabled.
            pagePrefab.enabled = false;
            itemPrefab.enabled = false;
        }

        public GameObject GetGameObject()
        {
            return this.gameObject;
        }

        public SceneResDm GetSceneResDm()
        {
            return sceneDm;
        }

        //scrollSnap function
        public void OnPageChangeStart(int no)
        {
            Debug.Log("change start : "+ scrollSnap._currentPage+"  : " + scrollSnap._previousPage);
            // The page comes from scrollSnap._currentPage, not from the no argument.
            this.pageList[this.scrollSnap._currentPage].WillPageVisible();
        }

        // scrollSnap function
        public void OnPageChangeEnd(int no)
        {

            Debug.Log("change end :" + scrollSnap._previousPage);
            int childCount = pageList.Count;
            for (int index = 0; index < childCount; ++index)
            {
                // Every page other than the current one that still holds sprites is cleared, so
                // after a change ends only the current page keeps loaded images.
                if (index != this.scrollSnap._currentPage)
                {
                    KutuphaneMenuPageView page = this.pageList[index];
                    if (page.pageVisible)
                    {
                        page.HidePageSprites();
                    }
                }
            }
        }

        public void DestroyScene()
        {
        }

       
    }
}
