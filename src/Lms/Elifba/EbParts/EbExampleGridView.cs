/*
 * Builds and manages the grid of example buttons on an example page. InitView applies grid
 * settings from the panel model, creates one button per button model and starts a coroutine on the
 * page manager that, a frame later, sets up the tab panel and initializes each button. After that,
 * the grid tracks a single selected button and forwards it to the scroll rect and tab panel. It
 * toggles answer visibility on all buttons and switches between a full-screen and a partial layout
 * that scales the cells. While subscribed between the show and hide transitions, it keeps its
 * bottom edge above the bottom nav bar as that bar resizes.
 */
using Assets.Scripts.Common.CommonComps.MiscComps;
using Lms.Elifba.EbExample;
using Lms.Elifba.EbExample.ExampleParts;
using Lms.Elifba.EbParts.EbExampleButtons;
using Lms.Elifba.EbSound;
using Assets.Scripts.Mdl.Lms.Elifba.EbViews.EbExample.EbExTab;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Lms.Elifba.EbParts
{
    public class EbExampleGridView : SmObservableTriggerBase
    {
        public GridLayoutGroup grid;
        public List<EbExampleBaseButton> buttonList;
        public GameObject holderView;
        EbExamplePanelModel model;
        EbExamplePageModel parentModel;
        public Action<int> onClick;
        EbExampleBaseButton selectedButton;
        /// <summary>
        /// Remembers whether answers are shown so LettersSwitchAction can flip it.
        /// </summary>
        bool letterSwitchState = false;
        /// <summary>
        /// The anchors and cell size saved in SaveInitialAnchors are the baseline that
        /// PartialLayoutAction restores and that FullLayoutAction scales from.
        /// </summary>
        Vector2 _anchorMin;
        Vector2 _anchorMax;
        Vector2 gridCellSize;
        float cellScale;

        public ExExampleGridScrollRect scrollRect;
        public RectTransform mainRect;

        EbExampleTabPanel tabPanel;
        public void InitView(EbExamplePageModel pageModel)
        {
            Debug.Log("EbExampleGridView initcalled");
            var exModel = pageModel.exampleModel;
            model = exModel;
            parentModel = pageModel;
            // Returns without building any buttons when the page has no example model.
            if (model == null)
            {
                Debug.Log("error:  EbExampleGridView model is null ");
                return;
            }

            if (grid == null)
            {
                grid = holderView.GetComponent<GridLayoutGroup>();
            }
            if (!mainRect)
            {
                mainRect = transform as RectTransform;
            }
            if (!scrollRect)
            {
                scrollRect = gameObject.GetComponentInChildren<ExExampleGridScrollRect>();
            }


            grid.padding.bottom = 0;

            InitGridParams();

            buttonList = new List<EbExampleBaseButton>();
            var exAssetProvider = EbAssetProvider.current;
            GameObject exButtonPrefab = null;
            // The prefab is chosen by the model's buttonType; each button below is a copy of it.
            exButtonPrefab = exAssetProvider.CreateSharedAsset("EbExampleButton" + model.buttonType);

            // -1 means the model sets no vertical gap, so the buttons keep their own vPadding.
            var buttonVGap = model.GetDicInt("buttonVerticalGap",  -1);

            for (int i = 0; i < model.buttonVmList.Count; i++)
            {
                var itmNew = UnityEngine.Object.Instantiate(exButtonPrefab, holderView.transform, false);
                itmNew.SetActive(true);
                // Buttons are named eb_ex_btn_ followed by their position, matching their index in
                // buttonList and in model.buttonVmList.
                itmNew.name = "eb_ex_btn_" + i;
                var baseButton = itmNew.GetComponent<EbExampleBaseButton>();

                if (buttonVGap != -1)
                {
                    baseButton.vPadding = buttonVGap;
                }
                buttonList.Add(baseButton);

                // Every button reports clicks through OnBtnClick, which passes the index on to
                // this view's onClick; onClick must be assigned before any button is clicked.
                baseButton.onClick = OnBtnClick;
            }
            // Button setup runs in a coroutine started on the page manager, so the instantiated
            // buttons exist for a frame before InitButton is called on them.
            ElifbaPageManagerScene.instance.StartCoroutine(InitButtons());
        }

        void OnBottomNavSizeChanged()
        {
            // With a fixed UI, the bottom offset depends only on whether a postit exists, and the
            // nav bar is ignored.
            if (parentModel.fixedUI)
            {
                if (parentModel.postitModel == null)
                {
                    mainRect.offsetMin = new Vector2(0, -20);
                }
                else
                {
                    mainRect.offsetMin = new Vector2(0, -0);
                }
                return;
            }
            // Puts the grid's bottom edge at the top of the nav bar, from its anchored y plus its
            // height, 11 px lower when the bar is visible.
            var bottomHeightStart = EbNavUI.instance.rect.anchoredPosition.y;
            var bottomHeightEnd = EbNavUI.instance.rect.rect.height + bottomHeightStart;
            if (EbNavUI.instance.visible)
            {
                bottomHeightEnd = bottomHeightEnd - 11;
            }
            var currenctOffset = mainRect.offsetMin;
            currenctOffset.y = bottomHeightEnd;
            mainRect.offsetMin = currenctOffset;
        }

        IEnumerator InitButtons()
        {
            Debug.Log("InitButtons called :");
            yield return null;

            // The tab panel is looked up and set up only when the model defines groups; otherwise
            // tabPanel stays null and selection skips it.
            if (model.groupList != null && model.groupList.Count > 0)
            {
                tabPanel = GetComponentInChildren<EbExampleTabPanel>();
                if (tabPanel)
                {
                    tabPanel.InitPanel(model);
                }
            }

            for (int i = 0; i < model.buttonVmList.Count; i++)
            {
                var buttonItm = buttonList[i];
                var buttonModel = model.buttonVmList[i];
                buttonItm.InitButton(buttonModel, model);

            }
            // Waits one more frame after initializing the buttons before placing the grid against
            // the nav bar.
            yield return null;
            OnBottomNavSizeChanged();
        }

        void InitGridParams()
        {

            var tModel = model;
            var hGap = tModel.GetDicInt("horizontalGap", 0);
            var vGap = tModel.GetDicInt("verticalGap", 0);
            var cellW = tModel.GetDicInt("cellWidth", 0);
            var cellH = tModel.GetDicInt("cellHeight", 0);

            var pad = grid.padding;
            pad.left = tModel.GetDicInt("paddingLeft", pad.left);
            pad.right = tModel.GetDicInt("paddingRight", pad.right);
            pad.bottom = tModel.GetDicInt("paddingBottom", pad.bottom);
            pad.top = tModel.GetDicInt("paddingTop", pad.top);
            grid.padding = pad;

            // Spacing changes only when both gaps are non-zero, and cell size only when both
            // dimensions are non-zero; padding takes each model value or keeps the current one.
            if (hGap != 0 && vGap != 0)
            {
                grid.spacing = new Vector3(hGap, vGap);
            }
            if (cellH != 0 && cellW != 0)
            {
                grid.cellSize = new Vector3(cellW, cellH);
            }

            // Runs after the cell size is applied, so the saved baseline includes any size set by
            // the model.
            SaveInitialAnchors();
        }

        /// <summary>
        /// Pair these calls: subscribe after the show transition and unsubscribe after the hide
        /// one, so the grid follows nav bar resize tweens only while it is on screen.
        /// </summary>
        public void DidShowTranSitionEnd()
        {
            EbNavUI.instance.onSizeTweenUpdated += OnBottomNavSizeChanged;
        }



        public void DidHideTranSitionEnd()
        {
            EbNavUI.instance.onSizeTweenUpdated -= OnBottomNavSizeChanged;
        }

        public void SaveInitialAnchors()
        {
            if (!mainRect)
            {
                mainRect = transform as RectTransform;
            }
            _anchorMin = mainRect.anchorMin;
            _anchorMax = mainRect.anchorMax;
            if (grid)
            {
                gridCellSize = grid.cellSize;
            }
        }

        /// <summary>
        /// Selecting the button that is already selected does nothing; otherwise the old button is
        /// deselected and the new one is scrolled into view and passed to the tab panel.
        /// </summary>
        public void SelectButtonItem(int index)
        {
            var newSelect = buttonList[index];
            if (selectedButton == newSelect)
            {
                return;
            }
            if (selectedButton)
            {
                selectedButton.DeselectAction();
            }
            selectedButton = newSelect;
            selectedButton.SelectAction();
            if (scrollRect)
            {
                scrollRect.OnItemSelected(newSelect.transform as RectTransform);
            }
            if (tabPanel)
            {
                tabPanel.OnExButtonClick(buttonList, selectedButton);
            }
        }

        void OnBtnClick(int index)
        {
            onClick(index);
        }

        /// <summary>
        /// Sets the same answer visibility on every button and records it.
        /// </summary>
        public void ToggleExShowHide(bool val)
        {
            letterSwitchState = val;
            foreach (var itm in buttonList)
            {
                itm.ToggleAnswer(val);
            }
        }

        public void LettersSwitchAction()
        {
            letterSwitchState = !letterSwitchState;
            ToggleExShowHide(letterSwitchState);
        }

        /// <summary>
        /// Scales cells by the share of the width gained when the left anchor moves to 0: a saved
        /// anchorMin.x of 0.25 gives 1 / 0.75 = 1.333, so 150 px cells become 200 px.
        /// </summary>
        public void FullLayoutAction()
        {
            var rectTr = transform as RectTransform;
            cellScale = 1f / (1 - _anchorMin.x);
            var cellSize = gridCellSize * cellScale;
            // The left and bottom anchors tween over 0.2 s and the buttons get the new scale when
            // the tween completes, while anchorMax and cell size change at once.
            rectTr.DOAnchorMin(new Vector2(0, 0), 0.2f).OnComplete(UpdateButtonSprites);



            rectTr.anchorMax = new Vector2(1, 1);
            grid.cellSize = cellSize;
        }

        /// <summary>
        /// Restores the saved anchors and cell size with a scale of 1.
        /// </summary>
        public void PartialLayoutAction()
        {
            var rectTr = transform as RectTransform;
            cellScale = 1f;
            rectTr.DOAnchorMin(_anchorMin, 0.2f).OnComplete(UpdateButtonSprites);
            rectTr.anchorMax = _anchorMax;
            grid.cellSize = gridCellSize;
        }

        void UpdateButtonSprites()
        {
            foreach (var itm in buttonList)
            {
                itm.OnCellSizeChanged(cellScale);
            }
        }

        /// <summary>
        /// Clears the selection so the next SelectButtonItem call always runs, even for the same
        /// index.
        /// </summary>
        public void RemoveSelection()
        {
            if (selectedButton)
            {
                selectedButton.DeselectAction();
            }
            selectedButton = null;
        }

        protected override void RaiseOnStart() { }

        protected override void RaiseOnAwake()
        { }

        protected override void RaiseOnCompletedOnDestroy()
        {
           
        }

    }


}
