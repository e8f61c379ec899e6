/*
 * Offers difficulty choices for a SearchPuzzlePlayScene in a panel that slides in and out.
 * InitPanel stores the scene and data and hides the panel. It then wires each descendant of
 * contentRect whose name contains "diff_" to close the panel and pass its number to the scene's
 * OnDiffChanged. Show disables the button of the scene's current difficulty and tweens in. Hide
 * tweens out and deactivates on completion.
 */
using App.Dm;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Games.SearchPuzzle.gameModel;
using Common.Extensions;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.cumleKurma.gameObjects
{
    public class SearchPuzzleSettingsPanel : MonoBehaviour, IRallarexWindow, IViewNode
    {
        public Button mixCatBtn;

        public RectTransform rectTr;

        public RectTransform contentRect;

        private bool _isOpen;

        SearchPuzzleDm dm;

        private Assets.Scripts.Games.SearchPuzzle.SearchPuzzlePlayScene gameRef;

       

        private List<Button> diffButtons;


        public bool IsOpen => _isOpen;

        void Start()
        {
        }

        public void InitPanel(Assets.Scripts.Games.SearchPuzzle.SearchPuzzlePlayScene _playScene, SearchPuzzleDm dm)
        {
            this.dm = dm;
            this.gameRef = _playScene;
            diffButtons = new List<Button>();
            this.gameObject.SetActive(false);
            contentRect.gameObject.Descendants(x => x.name.IndexOf("diff_") > -1).ForEach(x =>
            {
                var b = x.GetComponent<Button>();
                if (b)
                {
                    Debug.Log("name : " + b.name);
                    // For example, "diff_3" gives 3. A non-numeric part after the first underscore
                    // makes int.Parse throw.
                    var diffNo = int.Parse(b.name.Split('_')[1]);
                    b.onClick.AddListener(() =>
                    {
                        this.Hide();
                        gameRef.OnDiffChanged(diffNo);
                    });
                }
            });


        }

        

        public void Show(bool useTween = true)
        {
            if (_isOpen)
                return;
            _isOpen = true;
            // Killing tweens before reactivation stops a running hide's completion from
            // deactivating the reopened panel.
            rectTr.DOKill();
            this.gameObject.SetActive(true);
            SetHideShowPos();
            contentRect.gameObject.Descendants(x => x.name.Contains("diff_")).ForEach(x => {
                var b = x.GetComponent<Button>();
                if (b)
                {
                    // For example, with gameRef.diff 1 only "diff_1" is disabled, and the rest are
                    // re-enabled.
                    if (x.name == "diff_" + gameRef.diff)
                    {
                        b.interactable = false;
                    }
                    else
                    {
                        b.interactable = true;
                    }
                }
            });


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
           
            // hidePosY comes from the Show that opened the panel, since _isOpen blocks Hide before
            // any Show.
            rectTr.DOAnchorPosY(hidePosY, 1f).SetEase(Ease.OutBack).
                OnComplete(() =>
                {
                    this.gameObject.SetActive(false);
                });
        }
    }
}
