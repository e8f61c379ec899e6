/*
 * Difficulty selection window for the tile-popping game. InitPanel must run first: it stores the
 * game manager, hides the panel and wires every "diff_N" descendant button to hide the panel and
 * start difficulty N. Show activates the panel, disables the button for the current difficulty and
 * slides it in with DOTween. Hide slides it back out and deactivates it when the tween finishes.
 * _isOpen makes repeated Show or Hide calls do nothing.
 */
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows.WindowsCore;
using Assets.Scripts.App.Comp.SceneComp;
using DG.Tweening;
using System.Collections.Generic;
using Unity.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.PatlayanToplar
{
    public class PatlayanToplarSettingsPanel : MonoBehaviour, IRallarexWindow, IViewNode
    {
        public Button mixCatBtn;
        public RectTransform rectTr;
        public RectTransform contentRect;
        bool _isOpen;
        public bool IsOpen { get { return _isOpen; } }
        private PatlayanToplarGameManager gameRef;
        private List<Button> diffButtons;
        private float showPosY, hidePosY;

        private void Start()
        {
        }


        public void InitPanel(PatlayanToplarGameManager gm)
        {
            gameRef = gm;
            diffButtons = new List<Button>();
            gameObject.SetActive(false);
            // Matches any descendant whose name contains "diff_"; descendants without a Button are
            // skipped.
            contentRect.gameObject.Descendants(x => x.name.IndexOf("diff_") > -1).ForEach(x =>
            {
                Button _btn = x.GetComponent<Button>();
                if (_btn)
                {
                    Debug.Log("name : " + _btn.name);
                    // The text after the first underscore must be an integer, e.g. "diff_2" gives
                    // 2, or int.Parse throws.
                    int diffNo = int.Parse(_btn.name.Split('_')[1]);
                    // Each listener captures its own diffNo, so every button starts its own
                    // difficulty.
                    _btn.onClick.AddListener(() =>
                    {
                        Hide();
                        gameRef.OnDiffChanged(diffNo);
                    });
                }
            });
        }

        public void Show(bool useTween = true)
        {
            if (_isOpen == true)
            {
                return;
            }
            _isOpen = true;
            gameObject.SetActive(true);

            SetHideShowPos();

            contentRect.gameObject.Descendants(x => x.name.Contains("diff_")).ForEach(x =>
            {
                Button _btn = x.GetComponent<Button>();
                if (_btn)
                {
                    // Before any choice, currentDiffIndex is -1, matches no button, and all stay
                    // enabled.
                    if (x.name == "diff_" + gameRef.currentDiffIndex)
                    {
                        _btn.interactable = false;
                    }
                    else
                    {
                        _btn.interactable = true;
                    }
                }
            });

            // Stops any tween still running on the panel, such as a hide whose completion would
            // deactivate it.
            rectTr.DOKill();
            rectTr.DOAnchorPosY(hidePosY, showPosY, 1f).SetEase(Ease.OutBack);
        }
        private void SetHideShowPos()
        {
            // Fixed anchored Y positions for the on-screen and off-screen states.
            showPosY = -65f;
            hidePosY = 600;


        }

        public void Hide(bool useTween = true)
        {
            if (_isOpen == false)
            {
                return;
            }
            _isOpen = false;

            // Deactivation waits until the slide-out finishes, so the panel stays visible while it
            // moves.
            rectTr.DOAnchorPosY(hidePosY, 1.0f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}
