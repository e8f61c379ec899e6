/*
 * Slide-in settings panel for the ball game. InitPanel keeps the manager reference and hides the
 * panel. Show activates the panel and tweens it to its shown Y with an OutBack ease; Hide tweens
 * it back to the hidden Y and deactivates it when the tween ends. _isOpen turns a repeated Show or
 * Hide into a no-op.
 */
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore;
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Common.Belnovio;
using Assets.Scripts.Games.Common.GameModel;
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.Games.BallBalance
{
    public class BallBalanceSettingsPanel :  MonoBehaviour, IRallarexWindow, IViewNode
    {
        public bool IsOpen { get { return _isOpen; } }
        private bool _isOpen;

        public Button mixCatBtn;

        private BallBalanceGameManager gameRef;

        public RectTransform rectTr;
        public RectTransform contentRect;
        List<Button> diffButtons;

        private void Start()
        {
    
        }

        public void InitPanel(BallBalanceGameManager gm)
        {
            this.gameRef = gm;
            diffButtons = new List<Button>();

            gameObject.SetActive(false);
        }

        private float showPosY;
        private float hidePosY;

        public void Show(bool useTween = true)
        {
            if (_isOpen) return;
            _isOpen = true;
            gameObject.SetActive(true);
            SetHideShowPos();
            // Stops any running tween, such as an unfinished Hide whose completion would otherwise
            // deactivate the panel that was just shown.
            rectTr.DOKill();
            rectTr.DOAnchorPosY(hidePosY, showPosY, 1).SetEase(Ease.OutBack);
        }

        private void SetHideShowPos()
        {
            // Fixed anchored Y values: -65 when shown and 600 when hidden. Hide can rely on them
            // because it only runs after Show has set them.
            this.showPosY = -65;
            this.hidePosY = 600;
        }


        public void Hide(bool useTween = true)
        {
            if (!_isOpen) return;
            _isOpen = false;
            rectTr.DOAnchorPosY(hidePosY, 1).SetEase(Ease.OutBack).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}
