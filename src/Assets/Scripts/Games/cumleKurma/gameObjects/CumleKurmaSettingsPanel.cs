/*
 * Offers category and difficulty choices in a panel that slides in and out. InitPanel clones
 * mixCatBtn once per category into contentRect and keeps the original as the all-categories
 * choice. It also wires each descendant named with "diff_" to a difficulty. Every choice hides the
 * panel, changes the level manager's filter, then calls OnCatChanged, so the next question comes
 * from the updated pool. Show disables the current difficulty's button before sliding in.
 */
using App.Dm;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Games.cumleKurma.gameModel;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.cumleKurma.gameObjects
{
    public class CumleKurmaSettingsPanel : MonoBehaviour, IRallarexWindow, IViewNode
    {
        public Button mixCatBtn;
        public RectTransform rectTr;

        public RectTransform contentRect;

        private bool _isOpen;

        CumleKurmaDm dm;

        CumleKurmaPlayScene gameRef;

        private List<Button> diffButtons;
        private List<Button> catButtons;

        public bool IsOpen => _isOpen;

        void Start()
        {
        }

        public void InitPanel(CumleKurmaPlayScene cumleKurmaPlayScene, CumleKurmaDm dm)
        {
            this.dm = dm;
            this.gameRef = cumleKurmaPlayScene;
            diffButtons = new List<Button>();
            this.catButtons = new List<Button>();
            catButtons.Add(mixCatBtn);
            foreach (var cat in dm.catList)
            {
                var catName = cat.name;
                
                var btn = GameObject.Instantiate(mixCatBtn, contentRect);
                btn.GetComponentInChildren<Text>().text = catName.RallarexToUpper();
                // The foreach variable is new on each pass, so each clone's listener keeps its own
                // category.
                btn.onClick.AddListener(()=> this.OnBtnClick(cat));
                catButtons.Add(btn);
            }

            // This listener and the label below are set only after the clones exist. Listeners
            // added with AddListener are not serialized, so Instantiate does not carry them to the
            // clones.
            mixCatBtn.onClick.AddListener(() =>
            {
                this.Hide();
                // null removes the category filter, so the pool spans all categories at the
                // current difficulty.
                gameRef.levelMng.SetCat(null);
                gameRef.OnCatChanged();
            });
            mixCatBtn.GetComponentInChildren<Text>().text = LangDm.ins.Lcl("hepsi", "Hepsi").RallarexToUpper();

            this.gameObject.SetActive(false);
            var d = contentRect.gameObject.Descendants(x => x.name.IndexOf("diff_") > -1);
            d.ForEach(x =>
            {
                
                var b = x.GetComponent<Button>();
                if (b)
                {
                    Debug.Log("name : " + b.name);
                    // For example, "diff_3" gives 3. A non-numeric part after the first underscore
                    // makes int.Parse throw and ends the wiring loop.
                    var diffNo = int.Parse(b.name.Split('_')[1]);
                    b.onClick.AddListener(() =>
                    {
                        this.Hide();
                        // SetDiff rebuilds the pool before OnCatChanged pops from it, so the new
                        // question follows the chosen difficulty.
                        gameRef.levelMng.SetDiff(diffNo);
                        gameRef.OnCatChanged();
                    });
                }
            });


        }

        void OnBtnClick(CumleKurmaCatDm cat)
        {
            Debug.Log(cat.name);
            this.Hide();
            gameRef.levelMng.SetCat(cat);
            gameRef.OnCatChanged();
        }

        public void Show(bool useTween = true)
        {
            if (_isOpen)
                return;
            _isOpen = true;
            this.gameObject.SetActive(true);
            SetHideShowPos();
            contentRect.gameObject.Descendants(x => x.name.Contains("diff_")).ForEach(x => {
                var b = x.GetComponent<Button>();
                if (b)
                {
                    // For example, with levelMng.diff 2 only "diff_2" is disabled, and the others
                    // are re-enabled.
                    if (x.name == "diff_" + gameRef.levelMng.diff)
                    {
                        b.interactable = false;
                    }
                    else
                    {
                        b.interactable = true;
                    }
                }
            });


            rectTr.DOKill();
            rectTr.DOAnchorPosY(hidePosY, showPosY, 1f).SetEase(Ease.OutBack);
        }

        float showPosY = 0, hidePosY = 0;
        void SetHideShowPos(){
            showPosY = -65f;
            hidePosY = 600;
        }

        public void Hide(bool useTween = true)
        {
            if (!_isOpen)
                return;
            _isOpen = false;
           
            // hidePosY was set by the Show that opened the panel, because _isOpen blocks Hide
            // until then.
            rectTr.DOAnchorPosY(hidePosY, 1f).SetEase(Ease.OutBack).
                OnComplete(() =>
                {
                    this.gameObject.SetActive(false);
                });
        }
    }
}
