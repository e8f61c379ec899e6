/*
 * A PC chapter-list panel that builds one button per chapter of the current tree and plays a
 * staggered entrance animation on the first seven. A click does not fire a command; it passes the
 * chapter name to clickAction, so the owning code decides what happens. ShowView and HideView fade
 * the panel over one second.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.App.Comp.AlcUI.LangComps;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Lms.Dm;
using Assets.Scripts.Mdl.Lms.Services;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Video.PlayList
{
public class MimetoPcPlayListComp :MonoBehaviour
{
    
    public MIMETOPlayListItem buttonPrefab;
    public RectTransform buttonsContainer;
    public Button downButton;
    public Button backButton;
    public Text titleLabel;
    public VideoDownloadPanelMed downloadMed;
    
    private List<MIMETOPlayListItem> listItemList;
    public Action<string> clickAction;
    public CanvasGroup canvasGroup;
    
    public virtual void InitComp(SceneResDm sceneDm)
    {
        listItemList = new List<MIMETOPlayListItem>();
        
        
        if (LmsDataService.ins.currChapter == null)
        {
            LmsDataService.ins.InitLmsDm("masallar");
        }
        var regDm = CGReg.ins.currentLmsReg;
        List<LmsContentChapter> chapters = LmsDataService.ins.treeDm.chapters;
        titleLabel.text = LmsDataService.ins.treeDm.groupDm.title;
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(1.4f);
        var idx = 0;
        var lst = new List<MIMETOPlayListItem>();
        foreach (LmsContentChapter _item in chapters)
        {
            var item = Instantiate(buttonPrefab, buttonsContainer, false);
            listItemList.Add(item);
            item.InitView(_item, regDm.GetChapterDm(_item.groupDm.name));
            
            item.GetComponent<Button>().onClick.AddListener((() =>
            {
                MenuBtnClick(_item.groupDm.name);
            }));
            // Each tween runs 0.8s, and the -0.6s interval makes each of the seven start 0.2s
            // after the one before. Item 6 starts at 2.6s and ends at 3.4s, and the extra 0.8s
            // below puts the completion at 4.2s, when the animated buttons are forced back to full
            // scale.
            if (idx < 7)
            {
                item.transform.localScale = new Vector3(0, 0, 1);
                sequence.Append(item.transform.DOScale(1,0.8f).SetEase(Ease.OutBack));
                if (idx < 6)
                {
                    sequence.AppendInterval(-0.6f);
                }
                lst.Add(item);
            }
            idx++;
        }
        sequence.AppendInterval(0.8f);
        sequence.OnComplete(() =>
        {
            foreach (var item in lst)
            {
                item.transform.localScale = new Vector3(1,1,1);
            }
        });
        buttonPrefab.gameObject.SetActive(false);
        // The download button is optional; the download panel is wired up only when one is
        // assigned.
        if (downButton)
        {
            downButton.onClick.AddListener((() =>
            {
                downloadMed.ShowView();
            }));
        }
    }

    public void HideView()
    {
        // Raycasts are turned off at once, so the panel stops taking clicks before the fade ends.
        canvasGroup.blocksRaycasts = false;
        canvasGroup.DOFade(0f, 1f);
    }
    
    public void ShowView()
    {
        canvasGroup.blocksRaycasts = true;
        canvasGroup.DOFade(1f, 1f);
    }
    
    void MenuBtnClick(string btnName)
    {
        Debug.Log("abta fasdf asdf as" + btnName);
        
        clickAction?.Invoke(btnName);
    }
}
}
