/*
 * A scene that lists the chapters of the current learning-content tree as animated buttons and
 * marks the last visited chapter. SetSceneDm is the entry point. It makes sure the tree is loaded,
 * clears the one-time intro flag, and then reaches OnVideoCompleted, either directly or after an
 * intro video. OnVideoCompleted builds the buttons, and FixScales scrolls to the bookmark once the
 * entrance animation ends. Button clicks and the back button send commands through Facade. The
 * orientation handler is registered in Start and removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.App.Comp.AlcUI.LangComps;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Mdl.Lms.lmsComp;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video;
using DG.Tweening;
using Lms.Dm;
using App.EvneMex;
using App.Core;
using App.Dm;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.Mdl.Media.Video.PlayList
{
    
public class MIMETOPlayListScene : MonoBehaviour, IScene
{
    public RectTransform wrapperPanel;
    public RectTransform innersHolder;
    public MIMETOPlayListItem buttonPrefab;
    public GameObject buttonsContainer;
    public UpperCaseLangLabel titleLabel;
    public Button backButton;
    public Button downButton;
    public Image bgImage;
    public LmsSharedAssetsProvider sharedProvider;
    private SceneResDm sceneDm;
    public RectTransform pcBgImg;
    public IntroVideoPlayer introPlayer;
    private List<MIMETOPlayListItem> listItemList;
    private bool blockIntro = true;
    public UIScrollSnapComp scrollSnap;
    private int bookMarkIndex;
    
    
    public void SetSceneDm(SceneResDm sceneDm)
    {
        bookMarkIndex = 0;
        this.sceneDm = sceneDm;
        listItemList = new List<MIMETOPlayListItem>();
        // With no current chapter, the "masallar" tree is loaded first so that treeDm is ready for
        // OnVideoCompleted.
        if (LmsDataService.ins.currChapter == null)
        {
            LmsDataService.ins.InitLmsDm("masallar");
        }
        
        if (LmsDataService.ins.playIntroFlag)
        {
            // The flag is cleared straight away, so the intro is offered only once until something
            // sets it again.
            LmsDataService.ins.playIntroFlag = false;
            // blockIntro starts true and nothing in this class clears it, so both branches
            // currently skip the video and build the list at once.
            if (!blockIntro && introPlayer)
            {
                var introSceneDm = LmsDataService.ins.treeDm.introModel.contentList.First().sceneNode;
                introPlayer.onComplete = OnVideoCompleted;
                introPlayer.SetSceneDm(introSceneDm);
            }
            else
            {
                OnVideoCompleted();
            }
        }
        else
        {
            if (!blockIntro && introPlayer)
            {
                introPlayer.ClearPlayer();
            }
            OnVideoCompleted();
        }
    }
    
        
    private void OnVideoCompleted()
    {
        var regDm = CGReg.ins.currentLmsReg;
        List<LmsContentChapter> chapters = LmsDataService.ins.treeDm.chapters;
        titleLabel.text = LmsDataService.ins.treeDm.groupDm.title;
        var bgImageName = sceneDm.sceneParams.GetBundleFileNamePair("bgImage");
        // The property pattern accepts only a pair that is present and has a bundle name, which
        // makes the cast below safe.
        if (bgImageName is { bundleName: not null })
        {
            var spr = ResManager.ins.LoadAsset<Sprite>((BundleFileNamePair)bgImageName);
            bgImage.sprite = spr;
        }
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(0.1f);
        var idx = 0;
        Debug.Log("last visited chapter : " + regDm.lastVisitedChapter + " : last visited content : " +  regDm.lastVisitedContent + "");
        foreach (LmsContentChapter _item in chapters)
        {
            var brs = 5;
            var item = Instantiate(buttonPrefab, buttonsContainer.transform, false);
            item.gameObject.SetActive(true);
            listItemList.Add(item);
            item.InitView(_item, regDm.GetChapterDm(_item.groupDm.name));
            if (regDm.lastVisitedChapter == _item.Name)
            {
                bookMarkIndex = idx;
                item.bookmarkRect.gameObject.SetActive(true);
            }

            item.GetComponent<Button>().onClick.AddListener((() =>
            {
                MenuBtnClick(_item.groupDm.name);
            }));
            // The first five buttons grow from zero with OutBack over 0.65s each, and the -0.5s
            // interval makes each one start 0.15s after the one before. Item 0 runs from 0.1s to
            // 0.75s, and item 4 runs from 0.7s to 1.35s. Buttons after the fifth appear at full
            // size.
            if (idx < brs)
            {
                item.transform.localScale = new Vector3(0, 0, 1);
                sequence.Append(item.transform.DOScale(1,0.65f).SetEase(Ease.OutBack));
                if (idx < brs - 1)
                {
                    sequence.AppendInterval(-0.5f);
                }
            }
            idx++;
        }
        sequence.OnComplete(() =>
        {
            StartCoroutine(FixScales());
        });
        // The template is hidden only after cloning; the clones were activated explicitly, so they
        // stay visible.
        buttonPrefab.gameObject.SetActive(false);
        
        backButton.onClick.AddListener((() =>
        {
            Facade.ins.Fire(new SceneCommand(){action = SceneAction.BacktoMapMenu});
        }));
        downButton.onClick.AddListener((() =>
        {
            sharedProvider.videoDownMed?.ShowView();
        }));
        // Off PC, the PC background is hidden and both panels are stretched to fill their parents
        // with no margins.
        if (!RallarexConfig.isPc)
        {
            pcBgImg.gameObject.SetActive(false);
            wrapperPanel.anchorMin = Vector2.zero;
            wrapperPanel.anchorMax = Vector2.one;
            wrapperPanel.offsetMax = Vector2.zero;
            wrapperPanel.offsetMin = Vector2.zero;
            innersHolder.offsetMax = Vector2.zero;
            innersHolder.offsetMin = Vector2.zero;
        }
    }

    /// <summary>
    /// Resets every button to full scale in case a tween was cut short. It then waits for the end
    /// of the frame so layout has positions before snapping. The index-0 bookmark needs no scroll.
    /// The -10 offset is dropped only for the last item: with 10 items, index 9 gets 0 and index 8
    /// gets -10.
    /// </summary>
    IEnumerator FixScales()
    {
        foreach (var item in listItemList)
        {
            item.transform.localScale = new Vector3(1,1,1);
        }
        yield return new WaitForEndOfFrame();
        if (scrollSnap && bookMarkIndex > 0)
        {
            int offset = -10;
            if (bookMarkIndex > listItemList.Count - 2)
            {
                offset = 0;
            }
            scrollSnap.SnapToLayoutY(listItemList[bookMarkIndex].rectTr, offset);
        }
        
    }

    private void OnOrientationChange(ScreenOrientation obj)
    {
        var group = buttonsContainer.GetComponent<VerticalLayoutGroup>();
        // The padding is assigned back to the group and the layout is marked for rebuild so that
        // the new margins are applied.
        var p = group.padding;
        var b = obj == ScreenOrientation.Portrait || obj == ScreenOrientation.PortraitUpsideDown;
        if (b)
        {
            p.left = 10;
            p.right = 20;
        }
        else
        {
            p.left = 55;
            p.right = 55;
        }
        group.padding = p;
        LayoutRebuilder.MarkLayoutForRebuild(group.transform as RectTransform);
        
        foreach (var item in listItemList)
        {
            item.UpdateOrientationState(b);
        }
    }

    void MenuBtnClick(string btnName)
    {
        Facade.ins.Fire(new ContentPlayCommand(){chapterName =  btnName});
    }

    public void CloseScreen(string command)
    {
        Facade.ins.Fire(new SceneCommand(){action = SceneAction.CloseCurrentScene});
    }

    public void DestroyScene()
    {
        
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public SceneResDm GetSceneResDm()
    {
        return null;
    }

    
    void Start()
    {
        SizeChangeHandler.RegisterOrientationEvent(OnOrientationChange);
    }

    void OnDestroy()
    {
        SizeChangeHandler.UnregisterOrientationEvent(OnOrientationChange);
    }
}
}
