/*
 * Builds the settings menu in Awake from RallarexSettingsWindowDm, with one cloned row per panel
 * item and per link item, and then hands itself to the sub-panel manager. Show slides the content
 * down and fades the cover in. Hide works as a back step while a sub panel is open and closes the
 * window only when none is open. OnShowAnimComplete fires 0.1 s after a show starts, and the
 * mediator relies on it to open a requested sub panel. _isHiding ties IsOpen, PlayHideAnimation
 * and PlayShowAnimation together during a fade.
 */
using System;
using System.Collections.Generic;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.Common.CommonComps.AskParent;
using Assets.Scripts.Common.FenbetoMvc.Core;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.SettingsWindow.subPanels;
using DG.Tweening;
using UniRx;
using UnityEngine;

namespace Assets.Scripts.Mdl.SettingsWindow
{
    public class RallarexSettingsWindow : MonoBehaviour, Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore.IRallarexWindow, Assets.Scripts.App.Comp.SceneComp.IViewNode, Assets.Scripts.Common.FenbetoMvc.Core.IMedView
    {
        /// <summary>
        /// Starts with an empty handler, so the event stays non-null after subscribers remove
        /// themselves.
        /// </summary>
        public event Action OnShowAnimComplete = () => { };

        public RallarexSWListItem listItemPrefab;
        public RectTransform listItemHolder;

        public RallarexSettingsWindowDm dm;
        public List<RallarexSWListItem> viewList;
        public RallarexSettingsPanelManager subPanelManager;
        public CanvasGroup coverView;
        public RectTransform contentHolder;
        public RallarexSWHeaderView headerView;
        /// <summary>
        /// Final Y of contentHolder after a show: the holder slides to -paddingTop, for example
        /// -36.
        /// </summary>
        public float paddingTop = 36;
        
        private bool _isHiding;

        /// <summary>
        /// Becomes false as soon as a hide starts, even though the object stays active until the 1
        /// s cover fade ends.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                if (_isHiding)
                {
                    return false; 
                }
                
                return gameObject.activeSelf;
            }
        }
        
        public void Show(bool useTween = true)
        {
            PlayShowAnimation();
        }

        /// <summary>
        /// Goes back one sub-panel level when a panel is open. If that leaves a parent panel open,
        /// the header shows the parent; if nothing is left, the header runs its back-end action.
        /// The window itself fades out only when no sub panel was open at the call.
        /// </summary>
        public void Hide(bool useTween = true)
        {
            var curr = subPanelManager.currPanel != null;

            subPanelManager.TryBackAction();
            
            var next  = subPanelManager.currPanel != null; 
            
            Debug.Log(subPanelManager.currPanel + " before : " + curr.ToString() + " after :  " + next.ToString());
            
            if (curr)
            {
                if (next)
                {
                    headerView.SetSubPanelState(subPanelManager.currPanel.vm);    
                }
                else
                {
                    headerView.PanelBackEndAction();
                }
                return;
            }
            
            PlayHideAnimation();
        }

        /// <summary>
        /// The _isHiding guard stops repeated calls from restarting the fade. The cover fades over
        /// 1 s and deactivates the window when done, while the content slides up by its own height
        /// in 0.6 s.
        /// </summary>
        public void PlayHideAnimation()
        {
            if (_isHiding)
                return;
            _isHiding = true; 
            
            
            gameObject.SetActive(true);

            coverView.DOFade(0, 1f).OnComplete((() =>
            {
                gameObject.SetActive(false);
            }));
            
            var startAnimValue = contentHolder.anchoredPosition;

            contentHolder.DOAnchorPosY(contentHolder.rect.height, .6f);
        }

        /// <summary>
        /// Killing both tweens first stops a running hide's OnComplete from deactivating the window
        /// after this show has begun.
        /// </summary>
        public void PlayShowAnimation()
        {
            gameObject.SetActive(true);

            var mdlCoreGo = SceneMediator.ins;
            _isHiding = false; 
            coverView.DOKill();
            contentHolder.DOKill();
            coverView.alpha = 0;
            gameObject.SetActive(true);
            coverView.gameObject.SetActive(true);

            coverView.DOFade(1, .6f).OnComplete((() => { }));
            var startAnimValue = contentHolder.anchoredPosition;
            // The content starts one rect height up and tweens to -paddingTop. With a height of
            // 800 it moves from 800 to -36.
            startAnimValue.y = contentHolder.rect.height;
            contentHolder.anchoredPosition = startAnimValue;
            contentHolder.DOAnchorPosY(-paddingTop, .6f).OnComplete((() => { }));
            // The event is tied to a 0.1 s timer, not to the end of the 0.6 s tweens.
            Observable.Timer(TimeSpan.FromSeconds(0.10f)).Subscribe(x =>
            {
                OnShowAnimComplete?.Invoke();
            });
        }

        void Awake()
        {
            dm = RallarexSettingsWindowDm.CreateInstance();
            viewList = new List<RallarexSWListItem>();

            // CreateListItem lowers nextItemY for each row, so it must start at 0 before the first
            // one.
            nextItemY = 0f;
            var itemPrefabRectTransform = listItemPrefab.transform;
            foreach (var panelItemDm in dm.menuPanelItems)
            {
                var item = CreateListItem(panelItemDm.label, panelItemDm.icon);

                // Panel rows get the panel click component and link rows get the link component.
                // Panel rows are created first, so they sit above the links.
                item.gameObject.AddComponent<RallarexSWPanelListItem>().SetModel(panelItemDm, this);
            }

            foreach (var link in dm.menuLinkItems)
            {
                var item = CreateListItem(link.label, link.icon);
                item.gameObject.AddComponent<RallarexSWLinkListItem>().SetModel(link);
            }

            listItemPrefab.gameObject.SetActive(false);


            var listItemHolderSize = listItemHolder.sizeDelta;

            // nextItemY ends negative, so its absolute value is the total list height. For
            // example, three rows of height 100 end at -399, which makes the holder 399 tall.
            listItemHolderSize.y = Math.Abs(nextItemY);

            listItemHolder.sizeDelta = listItemHolderSize;

            // Reverses the sibling order so the first created row becomes the last sibling. With 4
            // rows, i=0 gets index 3.
            for (var i = 0; i < viewList.Count; i++)
            {
                viewList[i].transform.SetSiblingIndex(viewList.Count - i - 1);
            }

            // Must follow the dm creation above, because InitView binds each panel view to a vm
            // from target.dm.
            subPanelManager.InitView(this);
        }


        public void OpenSubPanel(RallarexSettingsSubPanelVm panelItemVm, bool animate = true)
        {
            subPanelManager.OpenPanel(panelItemVm, animate);
        }


        /// <summary>
        /// Looks the vm up by name through dm.GetSubPanelVm, which searches top-level items and
        /// their direct children.
        /// </summary>
        public void OpenSubPanel(string panelItemName)
        {
            var vm = dm.GetSubPanelVm(panelItemName);
            if (vm == null)
            {
                Debug.LogError(panelItemName + " : vm not found ");
            }

            subPanelManager.OpenPanel(vm);
        }


        /// <summary>
        /// Places each clone at the template's anchoredPosition with y replaced by nextItemY, then
        /// moves nextItemY down by the template height plus 33. With a height of 100 the rows land
        /// at 0, -133 and -266.
        /// </summary>
        private RallarexSWListItem CreateListItem(string text, string icon)
        {
            RallarexSWListItem rallarexSwListItem;
            var itemPrefabRectTransform = listItemPrefab.transform as RectTransform;
            rallarexSwListItem = Instantiate<RallarexSWListItem>(listItemPrefab, listItemHolder);
            var labelText = LangDm.ins.Rpl(text);
            rallarexSwListItem.SetLabel(labelText);
            rallarexSwListItem.SetIcon(icon);
            var itemPos = itemPrefabRectTransform.anchoredPosition;
            itemPos.y = nextItemY;
            (rallarexSwListItem.transform as RectTransform).anchoredPosition = itemPos;
            nextItemY -= itemPrefabRectTransform.rect.height + 33;
            rallarexSwListItem.name = "item_" + viewList.Count;
            viewList.Add(rallarexSwListItem);
            return rallarexSwListItem;
        }


        private float nextItemY;



        /// <summary>
        /// Releases the dm and unregisters from the scene component manager, which the mediator
        /// registers the view with on its first show.
        /// </summary>
        private void OnDestroy()
        {
            viewList = null;
            if (dm !=null)
            {
                dm.Destroy();
                dm = null;
            }
            subPanelManager = null;
            var cgInstance = SceneMediator.ins;
            if (cgInstance != null)
            {
                cgInstance.sceneCompManager.UnRegisterView(this);
            }
        }

        public bool ViewReady()
        {
            return true;
        }
    }
}
